/*
 * Holds scenario name constants; nameof makes Overview's value the string "Overview".
 */
namespace Dalreren.Sysanex.Common.Adapters;

public static class AdapterContextScenario
{
    public const string Overview = nameof(Overview);
}
