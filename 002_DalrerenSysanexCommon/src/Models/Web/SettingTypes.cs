/*
 * Bit flags for account settings. Name | Customer gives 5, and None is 0.
 */
namespace Dalreren.Sysanex.Common.Models.Web;

[Flags]
public enum SettingTypes
{
    None     = 0,
    Name     = 1 << 0,
    Country  = 1 << 1,
    Customer = 1 << 2
}
