/*
 * Forbidden error returned when a connectivity guard finds no network access; a new instance is
 * built on each read.
 */
using ErrorOr;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel.Guards.Errors;

public static class ConnectivityErrors
{
    public static Error NoConnectivity => Error.Forbidden(
        code: "Connectivity.NoConnectivity",
        description: "The device has no network connectivity.");
}
