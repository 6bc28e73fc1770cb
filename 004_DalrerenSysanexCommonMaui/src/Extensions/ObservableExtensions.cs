/*
 * Wraps collection and property change events as Rx observables; each subscription attaches its
 * own event handler and detaches it on dispose.
 */
using JetBrains.Annotations;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reactive.Linq;

namespace Dalreren.Sysanex.Common.Maui.Extensions;

[PublicAPI]
public static class ObservableExtensions
{
    public static IObservable<NotifyCollectionChangedEventArgs> CollectionAsObservable(this INotifyCollectionChanged source)
    {
        // The conversion lambda drops the sender, so subscribers see only the event args.
        return Observable.FromEvent<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
            h => (_, e) => h(e),
            h => source.CollectionChanged += h,
            h => source.CollectionChanged -= h);
    }

    public static IObservable<NotifyCollectionChangedEventArgs> ObserveAddsAndRemovals(this INotifyCollectionChanged source)
    {
        // Same event wrapping as above, filtered to Add and Remove, so Replace, Move and Reset are
        // dropped and clearing a collection emits nothing here.
        return Observable.FromEvent<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
            h => (_, e) => h(e),
            h => source.CollectionChanged += h,
            h => source.CollectionChanged -= h)
            .Where(e => e.Action is NotifyCollectionChangedAction.Add or NotifyCollectionChangedAction.Remove);
    }

    public static IObservable<PropertyChangedEventArgs> PropertyChangedAsObservable(this INotifyPropertyChanged source)
    {
        // Property names are not filtered: every PropertyChanged raise, including one with an
        // empty name, is forwarded.
        return Observable.FromEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(
            h => (_, e) => h(e),
            h => source.PropertyChanged += h,
            h => source.PropertyChanged -= h);
    }
}
