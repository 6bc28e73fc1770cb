/*
 * Flags for which account settings are involved. The JSON converter writes them as names, not
 * numbers.
 */
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Models.Web;

[Flags]
[JsonConverter(typeof(JsonStringEnumConverter<SettingTypes>))]
public enum SettingTypes
{
    /// <summary>
    /// None takes implicit value 0, so it means no flag is set.
    /// </summary>
    None,

    Name = 1,
    Country = 2,
    Customer = 4
}
