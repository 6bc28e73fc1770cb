/*
 * Request body record pairing a search expression with a field name.
 */
namespace Dalreren.Sysanex.Common.Brokers.CloudApis
{
    internal record SearchBody(
        string Expression,
        string WithField);
}
