using JetBrains.Annotations;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;

namespace Dalreren.Sysanex.Common.Maui.Extensions;

[PublicAPI]
public static class NotifyPropertyChangedExtensions
{
    /// <summary>
    /// Creates an observable which represents the property designated by a lambda expression, which is then observed
    /// according to the semantics of IObservedChange.
    /// </summary>
    /// <typeparam name="TSender">
    /// The type of the object to observe the property changes from.
    /// </typeparam>
    /// <typeparam name="TValue">
    /// The type of the property to watch. Typically, this can optionally be set to NSObject if you can't typeof(your property).
    /// </typeparam>
    /// <param name="item">
    /// The object to monitor for changes.
    /// </param>
    /// <param name="propertyExpression">
    /// The property to watch, like "x => x.IceCream".
    /// </param>
    /// <param name="skipInitial">
    /// If <c>true</c>, the initial value will not be published.
    /// </param>
    /// <param name="isDistinct">
    /// If <c>true</c>, the observable will distinct events. Default is <c>true</c>.
    /// </param>
    /// <returns>
    /// An Observable representing the Change Notification. When the property designated by the Expression changes, your
    /// Observable will be Signalled.
    /// </returns>
    /// <exception cref="T:System.ArgumentNullException">
    /// item is null.
    /// -or-
    /// propertyExpression is null.
    /// </exception>
    /// <exception cref="T:System.ArgumentException">propertyExpression is not a simple property access, e.g. "x => x.SomeProperty".</exception>
    public static IObservable<TValue> ObservableForProperty<TSender, TValue>(
        this TSender item,
        Expression<Func<TSender, TValue>> propertyExpression,
        bool skipInitial = false,
        bool isDistinct = true)
        where TSender : class, INotifyPropertyChanged
    {
        if (item == null)
            throw new ArgumentNullException(nameof(item));
        if (propertyExpression == null)
            throw new ArgumentNullException(nameof(propertyExpression));

        // The body must be a bare member access. A cast such as x => (object)x.Count wraps it in a
        // Convert node and is rejected here.
        if (propertyExpression.Body is not MemberExpression memberExpression)
            throw new ArgumentException("propertyExpression must be a simple property access, e.g. x => x.SomeProperty", nameof(propertyExpression));

        // A field access is also a MemberExpression, so this rejects x => x.someField.
        if (memberExpression.Member is not PropertyInfo property)
            throw new ArgumentException("propertyExpression must point to a property.", nameof(propertyExpression));

        var propertyName = property.Name;
        // Only the name is carried over. The string overload looks the property up again on the
        // runtime type of item.
        return item.ObservableForProperty<TSender, TValue>(propertyName, skipInitial, isDistinct);
    }

    /// <summary>
    /// Creates an observable based on a string property name.
    /// PERFORMANCE NOTE: It's recommended that you use the lambda 
    /// version to specify your property expression (e.g. x => x.Blah)
    /// because it's faster and strongly typed.
    /// </summary>
    /// <typeparam name="TSender">
    /// The type of the object to observe the property changes from.
    /// </typeparam>
    /// <typeparam name="TValue">
    /// The type of the property to watch. Typically, this can optionally be set to NSObject if you can't typeof(your property).
    /// </typeparam>
    /// <param name="item">
    /// The object to monitor for changes.
    /// </param>
    /// <param name="propertyName">
    /// The name of the property to monitor for changes.
    /// </param>
    /// <param name="skipInitial">
    /// If <c>true</c>, the initial value will not be published.
    /// </param>
    /// <param name="isDistinct">
    /// If <c>true</c>, the observable will distinct events. Default is <c>true</c>.
    /// </param>
    /// <returns>
    /// An Observable representing the Change Notification. When the property designated by the Expression changes, your
    /// Observable will be Signalled.
    /// </returns>
    [RequiresUnreferencedCode("This method uses reflection to access properties by name.")]
    [RequiresDynamicCode("This method uses reflection to access properties by name.")]
    public static IObservable<TValue> ObservableForProperty<TSender, TValue>(
        this TSender item,
        string propertyName,
        bool skipInitial = false,
        bool isDistinct = true)
        where TSender : class, INotifyPropertyChanged
    {
        if (item == null) throw new ArgumentNullException(nameof(item));
        if (propertyName == null) throw new ArgumentNullException(nameof(propertyName));

        var type = item.GetType();
        // The lookup uses item's runtime type, not TSender, so properties declared only on a
        // derived type are found. Static and non-public properties are not.
        var prop = type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);

        if (prop == null)
        {
            throw new ArgumentException(
                $"Property '{propertyName}' not found on '{type.FullName}'.", nameof(propertyName));
        }

        // Each subscription does its own read and attaches its own handler. Disposing the
        // subscription removes that handler.
        var returnedObservable = Observable.Create<TValue>(observer =>
        {
            void ObservableNotify()
            {
                try
                {
                    var value = GetValue<TSender, TValue>(item, prop);
                    observer.OnNext(value);
                }
                catch (Exception ex)
                {
                    // A getter exception or a failed cast ends the sequence with OnError for this
                    // subscriber only.
                    observer.OnError(ex);
                }
            }

            // The initial value is emitted synchronously inside Subscribe, on the subscribing
            // thread, before the handler is attached.
            if (!skipInitial)
                ObservableNotify();

            item.PropertyChanged += OnPropertyChanged;

            return Disposable.Create(() => item.PropertyChanged -= OnPropertyChanged);

            void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
            {
                // A null or empty PropertyName conventionally means all properties changed, so it
                // also triggers a re-read.
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == propertyName)
                {
                    ObservableNotify();
                }
            }
        });

        // Uses EqualityComparer<TValue>.Default, so 1, 1, 2 emits 1, 2. A new instance of a
        // reference type without value equality always emits.
        return isDistinct ? returnedObservable.DistinctUntilChanged() : returnedObservable;
    }

    internal static TValue GetValue<TSender, TValue>(object sender, PropertyInfo property) where TSender : class, INotifyPropertyChanged
    {
        var value = property.GetValue(sender);

        // A null from the getter becomes default(TValue), e.g. 0 when TValue is int and the
        // property is typed object.
        if (value == null)
            return default!;

        if (value is TValue typedValue)
            return typedValue;

        // This only unboxes or reference-converts. A boxed int with TValue long throws
        // InvalidCastException, which reaches the subscriber as OnError.
        return (TValue)value;
    }
}
