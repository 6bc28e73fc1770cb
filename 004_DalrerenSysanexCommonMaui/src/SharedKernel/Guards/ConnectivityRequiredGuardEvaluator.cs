/*
 * Guard that blocks requests marked IRequireConnectivity when the device reports no network access
 * at all. Only NetworkAccess.None fails; Local, ConstrainedInternet and Unknown all pass. Calling
 * EvaluateAsync with an unmarked request returns a validation error, not success.
 */
using ErrorOr;

using Microsoft.Maui.Networking;

using Dalreren.Sysanex.Common.Maui.SharedKernel.Guards.Errors;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel.Guards;

public sealed class ConnectivityRequiredGuardEvaluator : IGuardEvaluator
{
    public bool CanEvaluate(object request) => request is IRequireConnectivity;

    public async Task<ErrorOr<Success>> EvaluateAsync(object request, CancellationToken cancellationToken = default)
    {
        if (request is not IRequireConnectivity)
            return Error.Validation(
                code: "ConnectivityRequiredGuardEvaluator.InvalidRequest",
                description: "The request does not implement IRequireConnectivity");

        if (Connectivity.Current.NetworkAccess == NetworkAccess.None)
            return ConnectivityErrors.NoConnectivity;

        return Result.Success;
    }
}
