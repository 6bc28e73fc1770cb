using Dalreren.Sysanex.Common.Maui.Resources.Styles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Dalreren.Sysanex.Common.Maui.Controls.InputContainers;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class InputContainer : TemplatedView
{
    public static readonly BindableProperty PlaceholderLabelProperty =
        BindableProperty.Create(
            nameof(PlaceholderLabel),
            typeof(View),
            typeof(InputContainer),
            defaultValue: null,
            BindingMode.OneWay,
            propertyChanged: PlaceholderChanged);

    private static void PlaceholderChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not InputContainer container)
        {
            return;
        }

        container.SyncPlaceholderLabel(oldValue as View, newValue as View);
    }

    /// <summary>
    /// Gets or sets the label element that acts as a placeholder
    /// and floats above the input field when it is focused or filled.
    /// </summary>
    public View PlaceholderLabel
    {
        get => (View)GetValue(PlaceholderLabelProperty);
        set => SetValue(PlaceholderLabelProperty, value);
    }

    public static readonly BindableProperty TrailingViewProperty =
        BindableProperty.Create(
            nameof(TrailingView),
            typeof(View),
            typeof(InputContainer),
            defaultValue: null,
            BindingMode.OneWay,
            propertyChanged: TrailingViewChanged);

    private static void TrailingViewChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not InputContainer container)
        {
            return;
        }

        container.SyncTrailingView(oldValue as View, newValue as View);
    }

    /// <summary>
    /// Gets or sets the optional view displayed inside the right-hand
    /// overlay area of the input container.
    /// </summary>
    public View TrailingView
    {
        get => (View)GetValue(TrailingViewProperty);
        set => SetValue(TrailingViewProperty, value);
    }

    public static readonly BindableProperty InputViewProperty =
        BindableProperty.Create(
            nameof(InputView),
            typeof(InputView),
            typeof(InputContainer),
            defaultValue: null,
            BindingMode.OneWay,
            propertyChanged: InputViewChanged);

    private static void InputViewChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not InputContainer container)
        {
            return;
        }

        if (newValue is InputView view)
        {
            // A 16 horizontal margin aligns typed text with the lowered label's X offset.
            view.Margin = new Thickness(16, 0);
            view.VerticalOptions = LayoutOptions.Center;
        }

        container.ApplyInputView(newValue as InputView);
        container.UpdatePlaceholderVerticalAlignment();

        // Reset floating transform to false to allow re-positing
        container.hasAppliedFloatingTransform = false;

        // Snaps the label to the state of the new input without animating.
        container.UpdateFloatFromTextOrFocus(true);
    }

    /// <summary>
    /// Gets or sets the wrapped input view that receives user input.
    /// The container floats the placeholder and styles the border
    /// based on focus and text state.
    /// </summary>
    public InputView InputView
    {
        get => (InputView)GetValue(InputViewProperty);
        set => SetValue(InputViewProperty, value);
    }

    public static readonly BindableProperty HasErrorProperty =
        BindableProperty.Create(
            nameof(HasError),
            typeof(bool),
            typeof(InputContainer),
            defaultValue: null);

    public bool HasError
    {
        get => (bool)GetValue(HasErrorProperty);
        set => SetValue(HasErrorProperty, value);
    }

    public static readonly BindableProperty IsCompactProperty =
    BindableProperty.Create(
        nameof(IsCompact),
        typeof(bool),
        typeof(InputContainer),
        defaultValue: false,
        propertyChanged: IsCompactChanged);

    private static void IsCompactChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not InputContainer container) return;
        container.UpdateContainerMinimumHeightRequest();
    }

    public bool IsCompact
    {
        get => (bool)GetValue(IsCompactProperty);
        set => SetValue(IsCompactProperty, value);
    }

    /// <summary>
    /// These mirror the template's MinimumHeightRequest values of 56 and 60.
    /// </summary>
    private const double DefaultPhoneMinHeight = 56;
    private const double DefaultTabletMinHeight = 60;
    private const double CompactPhoneMinHeight = 52;
    private const double CompactTabletMinHeight = 56;

    private bool isFloated;
    private bool desiredFloatState;
    private bool hasAppliedFloatingTransform;
    private bool hasPendingFloatApply;
    private double lastAllocatedWidth;
    private double lastAllocatedHeight;

    public InputContainer()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Applies the focused label and border visuals and focuses the inner input view.
    /// </summary>
    public bool Focus()
    {
        UpdateBorderColor(focused: true);

        FloatLabel(true);

        // The border and label visuals are applied even when there is no input. In that case the
        // method returns false.
        return InputView?.Focus() ?? false;
    }

    /// <summary>
    /// Unfocuses the inner input view and lowers the label when there is no text.
    /// </summary>
    public void Unfocus()
    {
        InputView?.Unfocus();

        UpdateBorderColor(false);

        // A null or empty text lowers the label. Any text keeps it floated.
        if (InputView?.Text == null || InputView.Text.Length == 0)
        {
            FloatLabel(false);
        }
    }

    private Border container;
    private Grid placeholderLabelContainer;
    private Grid trailingViewContainer;

    protected override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Unhooks from the previous template's elements, so a reapplied template does not leave
        // handlers on stale views or fire them twice.
        if (container != null)
        {
            container.SizeChanged -= OnLayoutElementSizeChanged;
        }

        // Detach from old template layout elements
        if (placeholderLabelContainer != null)
        {
            placeholderLabelContainer.SizeChanged -= OnLayoutElementSizeChanged;
        }

        // SyncPlaceholderLabel below subscribes again, keeping exactly one handler on the label.
        PlaceholderLabel?.SizeChanged -= OnLayoutElementSizeChanged;

        container = GetTemplateChild("container") as Border;
        placeholderLabelContainer = GetTemplateChild("placeholderLabelContainer") as Microsoft.Maui.Controls.Grid;
        trailingViewContainer = GetTemplateChild("trailingViewContainer") as Microsoft.Maui.Controls.Grid;

        // Attach to new template layout elements
        if (container != null)
        {
            container.SizeChanged += OnLayoutElementSizeChanged;
        }

        if (placeholderLabelContainer != null)
        {
            placeholderLabelContainer.SizeChanged += OnLayoutElementSizeChanged;
        }

        // Passes null as the old view because the old containers belong to the discarded template.
        // The label itself is detached from its previous parent inside the sync.
        SyncPlaceholderLabel(null, PlaceholderLabel);
        SyncTrailingView(null, TrailingView);
        ApplyInputView(InputView);
        UpdatePlaceholderVerticalAlignment();
        UpdateContainerMinimumHeightRequest();

        // Reset floating transform to false to allow re-positing
        hasAppliedFloatingTransform = false;

        // Re-synchronize the label position directly when the control
        // is rendered again after a navigation.
        UpdateFloatFromTextOrFocus(true);

        UpdateBorderColor(InputView?.IsFocused == true);
        UpdateDisabledAppearance(IsEnabled);
    }

    protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        // HasError has no change callback, so its border refresh happens here using the current
        // focus.
        if (propertyName == HasErrorProperty.PropertyName)
        {
            UpdateBorderColor(InputView?.IsFocused == true);
        }
        else if (propertyName == IsEnabledProperty.PropertyName)
        {
            // Enabling or disabling reruns the dimming, background and inner-view enabled state.
            UpdateDisabledAppearance(IsEnabled);
        }
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        // Only re-evaluate float positioning when the allocated size has meaningfully
        // changed. Calling FloatLabel while already floated restarts the animation
        // and causes a jerky transparent→floated effect on scroll/parent layout updates.
        if (Math.Abs(width - lastAllocatedWidth) < 0.5 && Math.Abs(height - lastAllocatedHeight) < 0.5)
        {
            return;
        }

        lastAllocatedWidth = width;
        lastAllocatedHeight = height;

        // Reset floating transform to false to allow re-positing after size/layout update
        hasAppliedFloatingTransform = false;

        UpdateFloatFromTextOrFocus(true);
    }

    /// <summary>
    /// Hosts the inner input view into the border and wires focus/text/property handlers.
    /// </summary>
    /// <param name="view">The inner input view to host, or <c>null</c> to clear.</param>
    private void ApplyInputView(InputView view)
    {
        if (container == null)
        {
            return;
        }

        // Detaches from whatever view is currently hosted, not from the property's old value.
        // Re-applying the same view after a template change therefore does not double-subscribe.
        var current = container.Content as InputView;
        if (current != null)
        {
            current.Focused -= OnInputFocused;
            current.Unfocused -= OnInputUnfocused;
            current.TextChanged -= OnInputTextChanged;
            current.PropertyChanged -= OnInputViewPropertyChanged;
        }

        if (view != null)
        {
            view.Focused += OnInputFocused;
            view.Unfocused += OnInputUnfocused;
            view.TextChanged += OnInputTextChanged;
            view.PropertyChanged += OnInputViewPropertyChanged;

            // The inner view sits inside the template, so its bindings would not see this
            // control's context. OnBindingContextChanged keeps the two in step.
            view.BindingContext = BindingContext;
            container.Content = view;
            // The inner view mirrors this control's enabled state from the moment it is hosted.
            view.IsEnabled = IsEnabled;
        }
        else
        {
            container.Content = null;
        }
    }

    /// <summary>
    /// Moves the placeholder label into the template's placeholder container.
    /// </summary>
    private void SyncPlaceholderLabel(View oldView, View newView)
    {
        if (oldView != null)
        {
            // Unsubscribes even when the template is not yet applied, so a replaced label never
            // keeps calling back.
            oldView.SizeChanged -= OnLayoutElementSizeChanged;
        }

        if (placeholderLabelContainer == null)
        {
            return;
        }

        if (oldView != null && placeholderLabelContainer.Contains(oldView))
        {
            placeholderLabelContainer.Remove(oldView);
        }

        if (newView != null && !placeholderLabelContainer.Contains(newView))
        {
            // A view can have only one parent, so it is removed from its previous layout before
            // being added here.
            if (newView.Parent is Layout oldLayout && oldLayout != placeholderLabelContainer)
            {
                oldLayout.Remove(newView);
            }

            // The container holds at most one child, the current label.
            placeholderLabelContainer.Clear();
            placeholderLabelContainer.Add(newView);
        }

        // Label size changes can complete the layout that a deferred float is waiting on.
        newView?.SizeChanged += OnLayoutElementSizeChanged;

        UpdatePlaceholderVerticalAlignment();

        // Force an immediate re-positioning of the label if the layout is settled
        // in case the placeholder was swapped during or after initial rendering.
        hasAppliedFloatingTransform = false;
        UpdateFloatFromTextOrFocus(true);

        UpdateBorderColor(InputView?.IsFocused == true);
    }

    private void SyncTrailingView(View oldView, View newView)
    {
        if (trailingViewContainer is null)
        {
            return;
        }

        if (oldView is not null && trailingViewContainer.Contains(oldView))
        {
            trailingViewContainer.Remove(oldView);
        }

        if (newView is not null && !trailingViewContainer.Contains(newView))
        {
            if (newView.Parent is Layout oldLayout && oldLayout != trailingViewContainer)
            {
                oldLayout.Remove(newView);
            }

            trailingViewContainer.Clear();
            trailingViewContainer.Add(newView);
        }
    }

    /// <summary>
    /// Align the placeholder vertically: top when the inner input uses manual height (headers),
    /// centered otherwise (default single-line inputs).
    /// </summary>
    private void UpdatePlaceholderVerticalAlignment()
    {
        if (placeholderLabelContainer is null)
        {
            return;
        }

        // An explicitly set HeightRequest on the input pins the label to the top. Otherwise it is
        // centred.
        placeholderLabelContainer.VerticalOptions = InputView?.IsSet(HeightRequestProperty) == true
            ? LayoutOptions.Start
            : LayoutOptions.Center;
    }

    private void OnInputFocused(object sender, FocusEventArgs e)
    {
        FloatLabel(true);
        UpdateBorderColor(true);
    }

    private void OnInputUnfocused(object sender, FocusEventArgs e)
    {
        UpdateBorderColor(false);

        if (InputView?.Text == null || InputView.Text.Length == 0)
        {
            FloatLabel(false);
        }
    }

    private void OnInputTextChanged(object sender, TextChangedEventArgs e)
    {
        // A null NewTextValue takes the empty branch.
        if (e.NewTextValue?.Length > 0)
        {
            FloatLabel(true);
        }
        else
        {
            // The label is lowered only when an input exists and is unfocused. A focused empty
            // input keeps it floated.
            if (InputView?.IsFocused == false)
            {
                FloatLabel(false);
            }
        }
    }

    private void OnInputViewPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // These property notifications go through the animated path, unlike the immediate resyncs.
        if (e.PropertyName == InputView.TextProperty.PropertyName ||
            e.PropertyName == IsFocusedProperty.PropertyName)
        {
            UpdateFloatFromTextOrFocus();
        }
    }

    /// <summary>
    /// Updates border stroke based on validation and focus state.
    /// </summary>
    private void UpdateBorderColor(bool focused)
    {
        if (container == null)
            return;

        // Disabled state takes priority over focus/error.
        if (!IsEnabled)
        {
            container.Stroke = ColorTokens.BorderLight;

            if (PlaceholderLabel != null)
            {
                VisualStateManager.GoToState(PlaceholderLabel, "Disabled");
            }

            return;
        }

        // The same string selects the stroke colour and the placeholder's visual state.
        string label;
        if (focused)
            label = HasError ? "FocusedError" : "Focused";
        else
            label = HasError ? "Error" : "Normal";

        // Error and FocusedError share one stroke, so focus is only visible through the
        // placeholder's state.
        container.Stroke = label switch
        {
            "Focused" => ColorTokens.TextBlue,
            "FocusedError" => ColorTokens.NegativeLight,
            "Error" => ColorTokens.NegativeLight,
            _ => ColorTokens.BorderDark
        };

        if (PlaceholderLabel != null)
        {
            VisualStateManager.GoToState(PlaceholderLabel, label);
        }
    }

    private void UpdateDisabledAppearance(bool enabled)
    {
        if (container == null)
            return;

        // Opacity is 1 when enabled and 0.6 when disabled, applied to both the border and the
        // label container.
        var disabledOpacity = enabled ? 1.00 : 0.60;

        container.Opacity = disabledOpacity;

        if (InputView != null)
        {
            InputView.IsEnabled = enabled;
        }

        // placeholderLabelContainer is a sibling of container, not a child.
        // Container's Opacity doesn't cascade to it, so without this the
        // floating placeholder stays at Opacity=1 and renders over the
        // (now dimmed) border.
        if (placeholderLabelContainer is not null)
        {
            placeholderLabelContainer.Opacity = disabledOpacity;
        }

        if (enabled)
        {
            container.Background = new SolidColorBrush(ColorTokens.BackgroundDefault);

            // Re-apply the focus state visuals since the visual state
            // machine was interrupted when disabled state was entered
            UpdateBorderColor(InputView?.IsFocused == true);
        }
        else
        {
            // The stroke and label state are set here as well, so disabled visuals hold even if
            // UpdateBorderColor is not reached.
            container.Stroke = ColorTokens.BorderLight;
            container.Background = new SolidColorBrush(ColorTokens.BackgroundLight);

            if (PlaceholderLabel != null)
            {
                VisualStateManager.GoToState(PlaceholderLabel, "Disabled");
            }
        }
    }

    /// <summary>
    /// Sets the MinimumHeightRequest on the border container.
    /// 52 on phones and 56 on tablets when IsCompact is true, 56/60 when false.
    /// </summary>
    private void UpdateContainerMinimumHeightRequest()
    {
        if (container is null) return;

        // Every idiom other than Tablet, including desktop, gets the phone heights, which matches
        // the template's OnIdiom default.
        var isTablet = DeviceInfo.Idiom == DeviceIdiom.Tablet;
        container.MinimumHeightRequest = IsCompact
            ? (isTablet ? CompactTabletMinHeight : CompactPhoneMinHeight)
            : (isTablet ? DefaultTabletMinHeight : DefaultPhoneMinHeight);
    }

    /// <summary>
    /// True when the element has measured geometry.
    /// </summary>
    private static bool IsMeasured(VisualElement v)
        => v is not null && v.Width > 0 && v.Height > 0;

    /// <summary>
    /// Called when template elements change size (after style/layout resolution).
    /// Retries the float computation once both elements are sized.
    /// </summary>
    private void OnLayoutElementSizeChanged(object sender, EventArgs e)
    {
        // Size changes are ignored unless a float attempt was deferred for lack of measured
        // geometry.
        if (!hasPendingFloatApply)
        {
            return;
        }

        // Reset floating transform to false to allow re-positing after size/layout update
        hasAppliedFloatingTransform = false;
        UpdateFloatFromTextOrFocus(true);
    }

    /// <summary>
    /// Smoothly transitions the label:
    /// UP   => move up + smaller (when focused)
    /// DOWN => move down + normal (when unfocused)
    /// </summary>
    private void FloatLabel(bool up, bool immediate = false)
    {
        desiredFloatState = up;

        if (PlaceholderLabel is not VisualElement placeholderVe
            || container is null
            || placeholderLabelContainer is null)
        {
            return;
        }

        // Layout is not settled — defer until OnLayoutElementSizeChanged fires.
        if (!IsMeasured(placeholderLabelContainer)
            || !IsMeasured(placeholderVe)
            || !IsMeasured(container))
        {
            // OnLayoutElementSizeChanged retries only while this flag is set, so a deferred float
            // is applied once all three elements have a size.
            hasPendingFloatApply = true;
            return;
        }

        // Skips a redundant restart. Callers that must reposition after layout or template changes
        // first clear hasAppliedFloatingTransform to get past this check.
        if (up == isFloated && hasAppliedFloatingTransform)
        {
            return;
        }

        // Don't apply transform updates until we have placeholders
        if (placeholderLabelContainer.Count == 0)
        {
            return;
        }

        // Stops any running float animation. The new one starts from the current translation and
        // scale, so reversing midway continues smoothly instead of jumping.
        this.AbortAnimation("FloatLabelAnim");
        placeholderLabelContainer.CancelAnimations();
        if (PlaceholderLabel != null)
        {
            PlaceholderLabel.CancelAnimations();
        }

        // The state is recorded before animating, so calls made during the 150 ms animation
        // compare against the target rather than the old position.
        isFloated = up;
        hasAppliedFloatingTransform = true;
        hasPendingFloatApply = false;

        // The label centre is moved onto the border's top edge, because container and overlay
        // share the outer grid's frame. With container.Y 10, overlay Y 10, label container Y 18
        // and height 20, the result is 10 - (10 + 18 + 10) = -28.
        var upTargetY = up ? CalculateFloatTargetY() : 0;
        // When floated, the opaque fill hides the border stroke behind the label. When lowered, it
        // is transparent so the input shows through.
        placeholderLabelContainer.Background = up
            ? new SolidColorBrush(ColorTokens.BackgroundDefault)
            : new SolidColorBrush(Colors.Transparent);
        var targetScale = up ? 0.875 : 1.0;
        // A lowered X of 16 matches the template's TranslationX and the input's 16 margin, so the
        // resting label lines up with the text.
        var targetX = up ? 10.0 : 16.0;

        // Used for template, input or size resyncs, where the label must snap to its new place
        // rather than slide there.
        if (immediate)
        {
            placeholderLabelContainer.TranslationX = targetX;
            placeholderLabelContainer.TranslationY = upTargetY;
            // This is the same object as placeholderVe, scaled directly without animation.
            PlaceholderLabel.Scale = targetScale;
            return;
        }

        try
        {
            var anim = new Animation();
            anim.Add(
                0, 1,
                new Animation(
                    v => placeholderLabelContainer.TranslationY = v,
                    placeholderLabelContainer.TranslationY,
                    upTargetY));

            anim.Add(
                0, 1,
                new Animation(
                    v => placeholderVe.Scale = v,
                    placeholderVe.Scale,
                    targetScale));

            anim.Add(
                0, 1,
                new Animation(
                    v => placeholderLabelContainer.TranslationX = v,
                    placeholderLabelContainer.TranslationX,
                    targetX));

            // Runs at a 16 ms tick for 150 ms. The name "FloatLabelAnim" must match the
            // AbortAnimation call above.
            anim.Commit(
                this,
                "FloatLabelAnim",
                16,
                150,
                Easing.SinInOut);
        }
        catch (ObjectDisposedException)
        {

        }
    }

    /// <summary>
    /// Floats the label when the input is focused or has text, lowers it otherwise.
    /// </summary>
    private void UpdateFloatFromTextOrFocus(bool immediate = false)
    {
        if (InputView == null)
        {
            // With no input the label rests lowered.
            FloatLabel(false, immediate);
            return;
        }

        var shouldFloat =
            InputView.IsFocused
            || (InputView.Text is { Length: > 0 });

        FloatLabel(shouldFloat, immediate);
    }

    /// <summary>
    /// Returns the Y translation value used to float the label.
    /// </summary>
    private double CalculateFloatTargetY()
    {
        if (container == null || placeholderLabelContainer == null)
        {
            return 0;
        }

        // Target Point 1 (Top of Container)
        var targetY = container.Y;

        // Calculate the relative vertical center of the label container within its parent layout
        if (placeholderLabelContainer.Parent is not VisualElement parent)
        {
            // Without a parent there is no shared frame, so the label floats in place, only shrunk
            // and shifted left.
            return 0;
        }

        // The overlay grid and the border are both children of the outer grid, so adding the
        // overlay's Y gives a position in the same frame as container.Y.
        var relativeY = parent.Y + placeholderLabelContainer.Y;
        var relativeLabelCenterY = relativeY + (placeholderLabelContainer.Height / 2.0);

        return targetY - relativeLabelCenterY;
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // A tap anywhere in the frame focuses the inner view. Its Focused event then drives the
        // border and label.
        InputView?.Focus();
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        if (InputView != null)
        {
            InputView.BindingContext = BindingContext;
        }
    }
}
