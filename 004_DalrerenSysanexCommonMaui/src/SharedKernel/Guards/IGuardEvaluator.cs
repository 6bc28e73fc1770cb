/*
 * Pluggable guard: CanEvaluate tells whether it applies to a request, and EvaluateAsync returns
 * Success or errors.
 */
using ErrorOr;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel.Guards;

public interface IGuardEvaluator
{
    bool CanEvaluate(object request);
    Task<ErrorOr<Success>> EvaluateAsync(object request, CancellationToken cancellationToken = default);
}
