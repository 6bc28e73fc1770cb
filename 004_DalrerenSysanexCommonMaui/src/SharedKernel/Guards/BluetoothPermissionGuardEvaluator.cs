/*
 * Guard that lets a request through only when the keyed VirtualAdapter peripheral adapter reports
 * Bluetooth access as available. Every other access state is mapped to a Bluetooth error.
 */
using ErrorOr;
using Microsoft.Extensions.DependencyInjection;
using Dalreren.Sysanex.Common.Adapters;
using Dalreren.Sysanex.Common.Maui.SharedKernel.Guards.Errors;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel.Guards;

public sealed class BluetoothPermissionGuardEvaluator
    (
        [FromKeyedServices("VirtualAdapter")] IPeripheralAdapter peripheralAdapter
    ) : IGuardEvaluator
{
    /// <summary>
    /// Determines whether this evaluator can evaluate the provided request.
    /// </summary>
    /// <param name="request">The request being authorized.</param>
    /// <returns><c>true</c> when the request requires Bluetooth permission.</returns>
    public bool CanEvaluate(object request)
        => request is IRequireBluetoothPermission;

    public async Task<ErrorOr<Success>> EvaluateAsync(object request, CancellationToken cancellationToken = default)
    {
        // A request of the wrong kind returns a validation error instead of throwing, so callers
        // should check CanEvaluate first.
        if (request is not IRequireBluetoothPermission)
        {
            return Error.Validation(
                code: $"{nameof(BluetoothPermissionGuardEvaluator)}.InvalidRequest",
                description: "The request does not require Bluetooth permission.");
        }

        // Access is requested from the adapter on every evaluation, and the returned state alone
        // decides the outcome.
        var bleAccessState = await peripheralAdapter.RequestAccessAsync();
        // Both disabled states map to BluetoothDisabled and Available maps to success; any other
        // state counts as permission denied.
        return bleAccessState switch
        {
            AdapterAccessState.Disabled or AdapterAccessState.OperatingSystemDisabled
                => BluetoothErrors.BluetoothDisabled,

            AdapterAccessState.Available
                => Result.Success,

            _ => BluetoothErrors.BluetoothPermissionDenied
        };
    }
}
