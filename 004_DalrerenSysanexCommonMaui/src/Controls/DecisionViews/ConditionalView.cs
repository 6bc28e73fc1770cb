/*
 * Shows one of two views based on a bool: whenever Value, WhenTrue or WhenFalse changes, the
 * shared change handler calls Invalidate, which sets Content to WhenTrue when Value is true and to
 * WhenFalse otherwise.
 */
using Microsoft.Maui.Controls;

namespace Dalreren.Sysanex.Common.Maui.Controls.DecisionViews
{
    public sealed class ConditionalView : ContentView
    {
        /// <summary>
        /// Replacing the branch view that is currently shown swaps Content at once.
        /// </summary>
        public static readonly BindableProperty WhenFalseProperty = BindableProperty.Create(
        nameof(WhenFalse),
        typeof(View),
        typeof(ConditionalView),
        defaultValue: null,
        propertyChanged: ConditionChanged);

        public static readonly BindableProperty WhenTrueProperty = BindableProperty.Create(
            nameof(WhenTrue),
            typeof(View),
            typeof(ConditionalView),
            defaultValue: null,
            propertyChanged: ConditionChanged);

        /// <summary>
        /// Defaults to false, so a view with no Value set shows WhenFalse.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            nameof(Value),
            typeof(bool),
            typeof(ConditionalView),
            defaultValue: false,
            propertyChanged: ConditionChanged);

        static void ConditionChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            ((ConditionalView)bindable)?.Invalidate();
        }
        public bool Value
        {
            get => (bool)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public View WhenTrue
        {
            get => (View)GetValue(WhenTrueProperty);
            set => SetValue(WhenTrueProperty, value);
        }

        public View WhenFalse
        {
            get => (View)GetValue(WhenFalseProperty);
            set => SetValue(WhenFalseProperty, value);
        }

        /// <summary>
        /// A null branch leaves the view with no content.
        /// </summary>
        public void Invalidate()
        {
            Content = Value ? WhenTrue : WhenFalse;
        }

        /// <summary>
        /// Property-changed callbacks run only on changes, not for default values, so this first
        /// call sets Content to WhenFalse, which is null by default.
        /// </summary>
        public ConditionalView()
        {
            Invalidate();
        }
    }
}
