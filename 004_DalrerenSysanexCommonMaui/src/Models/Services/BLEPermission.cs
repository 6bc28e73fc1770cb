/*
 * Declares an empty class with no base type and no members.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services;

public class BLEPermission
{
}
