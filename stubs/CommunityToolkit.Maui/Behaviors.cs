// Stand-in for CommunityToolkit.Maui's behaviors (namespace CommunityToolkit.Maui.Behaviors).
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Input;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Behaviors;

/// <summary>A behavior whose BindingContext follows the view it is attached to, unless it was given one.</summary>
public abstract class BaseBehavior<TView> : Behavior<TView> where TView : VisualElement
{
    protected TView? View { get; private set; }
    bool followsView;

    protected override void OnAttachedTo(TView bindable)
    {
        base.OnAttachedTo(bindable);
        View = bindable;
        if (followsView = !IsSet(BindingContextProperty))
            SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: bindable));
    }

    protected override void OnDetachingFrom(TView bindable)
    {
        if (followsView)
            RemoveBinding(BindingContextProperty);
        View = null;
        base.OnDetachingFrom(bindable);
    }
}

/// <summary>Runs Command when the view raises the event named EventName; the parameter is CommandParameter, else the event args.</summary>
public class EventToCommandBehavior : BaseBehavior<VisualElement>
{
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

    EventInfo? eventInfo;
    Delegate? handler;

    public string? EventName { get; set; }

    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        eventInfo = bindable.GetType().GetRuntimeEvent(EventName ?? string.Empty)
            ?? throw new ArgumentException($"{nameof(EventToCommandBehavior)}: {bindable.GetType().Name} has no event '{EventName}'.");
        handler = Delegate.CreateDelegate(eventInfo.EventHandlerType!, this, GetType().GetMethod(nameof(OnEventRaised), BindingFlags.Instance | BindingFlags.NonPublic)!);
        eventInfo.AddEventHandler(bindable, handler);
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        eventInfo?.RemoveEventHandler(bindable, handler);
        base.OnDetachingFrom(bindable);
    }

    void OnEventRaised(object? sender, EventArgs eventArgs)
    {
        // The toolkit's EventToCommandBehavior also has an EventArgsConverter, which converts the
        // event args before they are passed; this stub has none, so the raw event args are passed
        // when CommandParameter is null.
        var parameter = CommandParameter ?? eventArgs;
        if (Command?.CanExecute(parameter) is true)
            Command.Execute(parameter);
    }
}

/// <summary>Runs Command with CommandParameter when the view is tapped, at PressedOpacity while it runs.</summary>
public class TouchBehavior : BaseBehavior<View>
{
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TouchBehavior));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TouchBehavior));
    public static readonly BindableProperty PressedOpacityProperty = BindableProperty.Create(nameof(PressedOpacity), typeof(double), typeof(TouchBehavior), 1.0);

    TapGestureRecognizer? tap;

    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

    public double PressedOpacity { get => (double)GetValue(PressedOpacityProperty); set => SetValue(PressedOpacityProperty, value); }

    protected override void OnAttachedTo(View bindable)
    {
        base.OnAttachedTo(bindable);
        bindable.GestureRecognizers.Add(tap = new TapGestureRecognizer { Command = new Command(() => OnTapped(bindable)) });
    }

    protected override void OnDetachingFrom(View bindable)
    {
        bindable.GestureRecognizers.Remove(tap);
        base.OnDetachingFrom(bindable);
    }

    /// <summary>
    /// In this stub, opacity is PressedOpacity only while Command runs synchronously after a tap,
    /// and long presses and hover states are not handled; the toolkit's TouchBehavior changes
    /// opacity while the view is being pressed.
    /// </summary>
    void OnTapped(View view)
    {
        var opacity = view.Opacity;
        view.Opacity = PressedOpacity;
        try
        {
            if (Command?.CanExecute(CommandParameter) is true)
                Command.Execute(CommandParameter);
        }
        finally { view.Opacity = opacity; }
    }
}

/// <summary>The colour the platform paints an icon's pixels with; a VisualState Setter can change it by name.</summary>
public class IconTintColorBehavior : BaseBehavior<View>
{
    /// <summary>
    /// In this stub the colour is only stored, and nothing is tinted; the toolkit's behavior tints
    /// the attached image or image button with it.
    /// </summary>
    public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(IconTintColorBehavior));

    public Color? TintColor { get => (Color?)GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }
}

public enum StatusBarApplyOn { OnBehaviorAttachedTo, OnPageNavigatedTo }

/// <summary>Status bar colour and style of a page; a desktop window has no status bar, so the values are only kept.</summary>
public class StatusBarBehavior : BaseBehavior<Page>
{
    public static readonly BindableProperty StatusBarColorProperty = BindableProperty.Create(nameof(StatusBarColor), typeof(Color), typeof(StatusBarBehavior));
    public static readonly BindableProperty StatusBarStyleProperty = BindableProperty.Create(nameof(StatusBarStyle), typeof(StatusBarStyle), typeof(StatusBarBehavior));

    public Color? StatusBarColor { get => (Color?)GetValue(StatusBarColorProperty); set => SetValue(StatusBarColorProperty, value); }

    public StatusBarStyle StatusBarStyle { get => (StatusBarStyle)GetValue(StatusBarStyleProperty); set => SetValue(StatusBarStyleProperty, value); }

    public StatusBarApplyOn ApplyOn { get; set; }
}

[Flags]
public enum ValidationFlags
{
    None = 0,
    /// <summary>
    /// In this stub, losing focus is the only thing that starts a check, and the default is None.
    /// The toolkit also has flags for checking on attaching, on focusing and on value changes, and
    /// checks on value change by default.
    /// </summary>
    ValidateOnUnfocusing = 1,
}

[Flags]
public enum TextDecorationFlags { None = 0, NullToEmpty = 1 }

/// <summary>Checks the text of an input view (when it loses focus, per Flags) and writes the result to IsValid (true until checked).</summary>
public class TextValidationBehavior : BaseBehavior<InputView>
{
    public static readonly BindableProperty IsValidProperty = BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(TextValidationBehavior), true, BindingMode.OneWayToSource);
    public static readonly BindableProperty MinimumLengthProperty = BindableProperty.Create(nameof(MinimumLength), typeof(int), typeof(TextValidationBehavior), 0);

    public bool IsValid { get => (bool)GetValue(IsValidProperty); set => SetValue(IsValidProperty, value); }

    public int MinimumLength { get => (int)GetValue(MinimumLengthProperty); set => SetValue(MinimumLengthProperty, value); }

    public ValidationFlags Flags { get; set; }

    public TextDecorationFlags DecorationFlags { get; set; }

    protected override void OnAttachedTo(InputView bindable)
    {
        base.OnAttachedTo(bindable);
        bindable.Unfocused += OnUnfocused;
    }

    protected override void OnDetachingFrom(InputView bindable)
    {
        bindable.Unfocused -= OnUnfocused;
        base.OnDetachingFrom(bindable);
    }

    void OnUnfocused(object? sender, FocusEventArgs e)
    {
        if (Flags.HasFlag(ValidationFlags.ValidateOnUnfocusing))
            IsValid = Validate(((InputView)sender!).Text);
    }

    protected virtual bool Validate(string? text)
    {
        if (DecorationFlags.HasFlag(TextDecorationFlags.NullToEmpty))
            text ??= string.Empty;
        return text is not null && text.Length >= MinimumLength;
    }
}

/// <summary>A TextValidationBehavior that also requires the text to be one e-mail address.</summary>
public partial class EmailValidationBehavior : TextValidationBehavior
{
    [GeneratedRegex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$")]
    private static partial Regex EmailRegex();

    protected override bool Validate(string? text) => base.Validate(text) && EmailRegex().IsMatch(text!);
}

/// <summary>Moves focus to NextElement when the user completes the entry.</summary>
public static class SetFocusOnEntryCompletedBehavior
{
    public static readonly BindableProperty NextElementProperty = BindableProperty.CreateAttached("NextElement", typeof(VisualElement), typeof(SetFocusOnEntryCompletedBehavior), null, propertyChanged: OnNextElementChanged);

    public static VisualElement? GetNextElement(BindableObject view) => (VisualElement?)view.GetValue(NextElementProperty);

    public static void SetNextElement(BindableObject view, VisualElement? value) => view.SetValue(NextElementProperty, value);

    static void OnNextElementChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not Entry entry)
            return;
        entry.Completed -= OnCompleted;
        if (newValue is not null)
            entry.Completed += OnCompleted;
    }

    static void OnCompleted(object? sender, EventArgs e) => GetNextElement((Entry)sender!)?.Focus();
}
