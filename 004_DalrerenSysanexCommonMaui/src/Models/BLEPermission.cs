/*
 * Declares a permission type built on MAUI's BasePlatformPermission, adding no members.
 */
namespace Dalreren.Sysanex.Common.Maui.Models;

public class BLEPermission : Microsoft.Maui.ApplicationModel.Permissions.BasePlatformPermission
{
}
