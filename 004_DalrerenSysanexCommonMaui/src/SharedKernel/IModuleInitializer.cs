/*
 * Asynchronous, cancellable initialization hook for a module.
 */
namespace Dalreren.Sysanex.Common.Maui.SharedKernel;

public interface IModuleInitializer
{
    Task InitializeAsync(CancellationToken cancellationToken = default);
}
