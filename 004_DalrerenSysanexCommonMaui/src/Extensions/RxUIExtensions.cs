/*
 * Moves an observable's notifications onto whatever RxSchedulers.MainThread holds at call time, so
 * call it only after that scheduler is initialized.
 */
using JetBrains.Annotations;
using System.Reactive.Linq;

namespace Dalreren.Sysanex.Common.Maui.Extensions;

[PublicAPI]
public static class RxUIExtensions
{
    public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
    {
        return source.ObserveOn(RxSchedulers.MainThread);
    }
}
