/*
 * Empty MAUI platform permission; all checking and requesting come from its base class.
 */
using Microsoft.Maui.ApplicationModel;

namespace Dalreren.Sysanex.Common.Maui.Models
{
    public class BLEPermission : Permissions.BasePlatformPermission
    {
    }
}
