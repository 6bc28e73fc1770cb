/*
 * Implements a templated dropdown field whose popup (DropdownContent) opens from a tap or Show(),
 * positioned relative to the bordered container. Opening swaps the chevron for a close icon,
 * floats the placeholder label and highlights the border; the popup's Closing event reverses this,
 * keeping the label floated only while an item is selected. Setting SelectedItem closes the popup
 * and renders SelectedItemTemplate into containerContent, bound to the item. Template parts are
 * looked up by name in OnApplyTemplate, so each method checks for null parts and returns until the
 * template is applied.
 */
using System.Runtime.CompilerServices;
using Dalreren.Sysanex.Common.Maui.Controls.InputContainers;
using Dalreren.Sysanex.Common.Maui.Resources.Styles;
using Dalreren.Sysanex.Common.Maui.Utils;

namespace Dalreren.Sysanex.Common.Maui.Controls.Dropdowns;

public partial class DropdownControl : TemplatedView
{
    public static readonly BindableProperty DropdownDataTemplateProperty = BindableProperty.Create(
        nameof(DropdownDataTemplate),
        typeof(DataTemplate),
        typeof(DropdownControl)
    );

    /// <summary>
    /// Changes call LabelChanged, which moves the label view into placeholderLabelContainer.
    /// </summary>
    public static readonly BindableProperty PlaceholderLabelProperty = BindableProperty.Create(
        nameof(PlaceholderLabel),
        typeof(View),
        typeof(InputContainer),
        propertyChanged: LabelChanged
    );

    public static readonly BindableProperty SelectedItemProperty =
        BindableProperty.Create(
            nameof(SelectedItem),
            typeof(object),
            typeof(DropdownControl),
            propertyChanged: OnSelectedItemChanged
        );

    public static readonly BindableProperty SelectedItemTemplateProperty = BindableProperty.Create(
        nameof(SelectedItemTemplate),
        typeof(DataTemplate),
        typeof(DropdownControl)
    );

    /// <summary>
    /// Records the label state last requested, even when it could not be drawn; FloatLabel compares
    /// against it to skip repeated requests.
    /// </summary>
    private bool isFloated;
    private Border? container;

    private Image? icon;
    private DropdownContent? dropdownContent;
    private Grid? containerContent;
    private Grid? placeholderLabelContainer;
    private Grid? overlayContainer;

    public DataTemplate DropdownDataTemplate
    {
        get => (DataTemplate)GetValue(DropdownDataTemplateProperty)!;
        set => SetValue(DropdownDataTemplateProperty, value);
    }

    /// <summary>
    /// Removes the previous view and adds the new one. Before OnApplyTemplate the container is
    /// null, so neither step takes place.
    /// </summary>
    private static void LabelChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        if (bindable is not DropdownControl dropdown)
            return;
        if (oldValue is View oldView)
            dropdown.placeholderLabelContainer?.Remove(oldView);
        if (newValue is View newView)
            dropdown.placeholderLabelContainer?.Add(newView);
    }

    public View? PlaceholderLabel
    {
        get => (View?)GetValue(PlaceholderLabelProperty);
        set => SetValue(PlaceholderLabelProperty, value);
    }

    public object? SelectedItem
    {
        get => GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }

    public DataTemplate? SelectedItemTemplate
    {
        get => (DataTemplate?)GetValue(SelectedItemTemplateProperty);
        set => SetValue(SelectedItemTemplateProperty, value);
    }

    public DropdownControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// A change to the selection, including to null, closes an open popup, so choosing an item
    /// closes the list.
    /// </summary>
    private static void OnSelectedItemChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        if (bindable is DropdownControl self)
        {
            if (self.dropdownContent != null)
                self.dropdownContent.Close();
        }
    }

    /// <summary>
    /// Raised by the popup when it closes. This restores the chevron, unhighlights the border and
    /// re-raises Closing with this control as sender.
    /// </summary>
    private void DropdownContent_Closing(object? sender, EventArgs e)
    {
        if (icon != null)
        {
            icon.Source = BionicIcon.ChevronDownSource;
        }

        // A chosen item keeps the label floated above it; with none, the label returns into the
        // field.
        if (SelectedItem == null)
        {
            FloatLabel(false);
        }

        UpdateBorderColor(false);
        Closing?.Invoke(this, EventArgs.Empty);
    }

    protected override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Each part is found by the name of its field, so the template must use these exact names.
        container = GetTemplateChild(nameof(container)) as Border;
        icon = GetTemplateChild(nameof(icon)) as Image;
        placeholderLabelContainer = GetTemplateChild(nameof(placeholderLabelContainer)) as Grid;
        containerContent = GetTemplateChild(nameof(containerContent)) as Grid;
        dropdownContent = GetTemplateChild(nameof(dropdownContent)) as DropdownContent;
        overlayContainer = GetTemplateChild(nameof(overlayContainer)) as Grid;
    }

    public void ClosePopup()
    {
        dropdownContent?.Close();
    }

    protected override void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        // A template set before OnApplyTemplate is not forwarded here, because dropdownContent is
        // still null.
        if (propertyName == DropdownDataTemplateProperty.PropertyName)
        {
            if (dropdownContent == null)
                return;

            dropdownContent.DataTemplate = DropdownDataTemplate;
        }
        else if (propertyName == SelectedItemProperty.PropertyName)
        {
            // Clearing the selection empties the field and lowers the label.
            if (this.SelectedItem is null)
            {
                containerContent?.Clear();
                FloatLabel(false);
                return;
            }

            if (SelectedItemTemplate == null || containerContent == null) return;

            // A new view is loaded on each selection, and the old one is cleared, so selecting A
            // and then B shows only B's view.
            var template = (View)SelectedItemTemplate.LoadTemplate();
            template.BindingContext = SelectedItem;

            containerContent?.Clear();
            containerContent?.Add(template);

            FloatLabel(true);
        }
    }

    private void UpdateBorderColor(bool focused)
    {
        if (container == null) return;

        // Blue while the popup is open, dark otherwise; the label gets the matching "Focused" or
        // "Normal" visual state.
        container.Stroke = focused
            ? ColorTokens.TextBlue
            : ColorTokens.BorderDark;

        if (this.PlaceholderLabel != null)
            VisualStateManager.GoToState(this.PlaceholderLabel, focused ? "Focused" : "Normal");
    }

    /// <summary>
    /// Width or Height of 0 or below counts as not yet laid out.
    /// </summary>
    private static bool IsMeasured(VisualElement v)
        => v is { Width: > 0, Height: > 0 };

    private void DeferFloatUntilMeasured(bool up, bool immediate)
    {
        if (placeholderLabelContainer == null)
            return;

        var pl = PlaceholderLabel;
        if (pl == null || container == null)
            return;

        // Declared before assignment so the lambda can unsubscribe itself from all three
        // SizeChanged events once every element has a size.
        EventHandler? handler = null;
        handler = (_, _) =>
        {
            if (!IsMeasured(placeholderLabelContainer) || !IsMeasured(pl) || !IsMeasured(container))
                return;

            placeholderLabelContainer.SizeChanged -= handler;
            pl.SizeChanged -= handler;
            container.SizeChanged -= handler;
            FloatLabel(up, immediate);
        };

        placeholderLabelContainer.SizeChanged += handler;
        pl.SizeChanged += handler;
        container.SizeChanged += handler;

        // Also checks on the next dispatcher pass, for elements that are already measured and may
        // raise no further SizeChanged.
        _ = Dispatcher.Dispatch(() =>
        {
            if (!IsMeasured(placeholderLabelContainer) || !IsMeasured(pl) || !IsMeasured(container))
                return;

            placeholderLabelContainer.SizeChanged -= handler;
            pl.SizeChanged -= handler;
            container.SizeChanged -= handler;
            FloatLabel(up, immediate);
        });
    }

    private void FloatLabel(bool up, bool immediate = false)
    {
        // Without a label or template parts only the requested state is stored.
        if (PlaceholderLabel is not VisualElement placeholderVe ||
            container == null ||
            placeholderLabelContainer == null)
        {
            isFloated = up;
            return;
        }

        if (!IsMeasured(placeholderLabelContainer) || !IsMeasured(placeholderVe) || !IsMeasured(container))
        {
            DeferFloatUntilMeasured(up, immediate);
            return;
        }

        // Already in the requested state: nothing is animated.
        if (up == isFloated)
        {
            isFloated = up;
            return;
        }

        if (placeholderLabelContainer.Count == 0)
            return;

        placeholderLabelContainer.CancelAnimations();
        isFloated = up;

        double targetY;
        if (up)
        {
            // Raising by half the container height puts the label on the top border; for a height
            // of 48 that is -24. The white background hides the border line behind it.
            targetY = (container.Height / 2) * -1;
            placeholderLabelContainer.Background = Colors.White;
        }
        else
        {
            targetY = 0;
            placeholderLabelContainer.Background = Colors.Transparent;
        }

        // Floated: scale 0.875 with X offset 10; resting: scale 1 with X offset 16.
        var targetScale = up ? 0.875 : 1d;

        if (immediate)
        {
            placeholderLabelContainer.TranslationY = targetY;
            placeholderLabelContainer.TranslationX = up ? 10 : 16;
            placeholderVe.Scale = targetScale;
            return;
        }

        // Each sub-animation starts from the current value, so a reversed float picks up wherever
        // the label now sits. All three run together over 150 ms.
        var animation = new Animation();
        animation.Add(0.0, 1.0,
            new Animation(v => placeholderLabelContainer.TranslationY = v,
                placeholderLabelContainer.TranslationY, targetY));
        animation.Add(0.0, 1.0,
            new Animation(v => placeholderLabelContainer.TranslationX = v,
                placeholderLabelContainer.TranslationX, up ? 10 : 16));
        animation.Add(0.0, 1.0,
            new Animation(v => placeholderVe.Scale = v,
                placeholderVe.Scale, targetScale));

        animation.Commit(this, "FloatLabelAnim", length: 150, easing: Easing.SinInOut);
    }

    private void TapGestureRecognizer_Tapped(object? sender, TappedEventArgs e)
    {
        ShowCore();
    }

    public void Show() => ShowCore();

    /// <summary>
    /// Needs the icon, popup and container parts. The popup is given this control's BindingContext,
    /// and the label floats and border highlights once the awaited show call returns.
    /// </summary>
    private async void ShowCore()
    {
        if (icon == null) return;
        if (dropdownContent == null) return;
        if (container == null) return;

        icon.Source = BionicIcon.CloseIconSource;
        dropdownContent.BindingContext = BindingContext;

        await dropdownContent.ShowRelativeToAsync(container);

        FloatLabel(true);
        UpdateBorderColor(true);
    }

    public event EventHandler? Closing;

    public event EventHandler? Opening;

    /// <summary>
    /// Re-raises the popup's Opening event with this control as sender.
    /// </summary>
    private void dropdownContent_Opening(object? sender, EventArgs e)
    {
        Opening?.Invoke(this, EventArgs.Empty);
    }


}
