/*
 * Holds the scheduler for main-thread work, which is the current-thread scheduler until startup
 * code captures the UI synchronization context.
 */
using System.Reactive.Concurrency;

namespace Dalreren.Sysanex.Common.Maui.Extensions;

public static class RxSchedulers
{
    public static IScheduler MainThread { get; private set; } = CurrentThreadScheduler.Instance;

    public static void InitializeFromCurrentSynchronizationContext()
    {
        // Must run on a thread that has a SynchronizationContext, normally the UI thread; without
        // one this throws.
        MainThread = new SynchronizationContextScheduler(SynchronizationContext.Current ?? throw new InvalidOperationException("No SynchronizationContext on this thread. Call during UI startup"));
    }
}
