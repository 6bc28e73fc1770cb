// Stand-in for Syncfusion.Maui.Toolkit's SfBottomSheet (package not served here): while IsOpen, a
// sheet holding BottomSheetContent rises from the bottom to FullExpandedRatio of the height, over a
// dimmed area (IsModal) whose tap collapses it. State changes raise StateChanged.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Toolkit.BottomSheet;

/// <summary>
/// Syncfusion's sheet also has HalfExpanded and Hidden states, and more allowed-state choices,
/// which this stub lacks.
/// </summary>
public enum BottomSheetState { Collapsed, FullExpanded }
public enum BottomSheetAllowedState { FullExpanded }
public enum BottomSheetContentWidthMode { Full, Custom }

public class StateChangedEventArgs(BottomSheetState oldState, BottomSheetState newState) : EventArgs
{
    public BottomSheetState OldState { get; } = oldState;
    public BottomSheetState NewState { get; } = newState;
}

public class SfBottomSheet : ContentView
{
    public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfBottomSheet), false, BindingMode.TwoWay,
        propertyChanged: (b, _, n) => ((SfBottomSheet)b).OnIsOpenChanged((bool)n));
    public static readonly BindableProperty StateProperty = BindableProperty.Create(nameof(State), typeof(BottomSheetState), typeof(SfBottomSheet), BottomSheetState.Collapsed, BindingMode.TwoWay,
        propertyChanged: (b, o, n) => ((SfBottomSheet)b).StateChanged?.Invoke(b, new StateChangedEventArgs((BottomSheetState)o, (BottomSheetState)n)));
    public static readonly BindableProperty AllowedStateProperty = BindableProperty.Create(nameof(AllowedState), typeof(BottomSheetAllowedState), typeof(SfBottomSheet), BottomSheetAllowedState.FullExpanded);
    public static readonly BindableProperty BottomSheetContentProperty = BindableProperty.Create(nameof(BottomSheetContent), typeof(View), typeof(SfBottomSheet), propertyChanged: Layout);
    public static readonly BindableProperty ContentPaddingProperty = BindableProperty.Create(nameof(ContentPadding), typeof(Thickness), typeof(SfBottomSheet), Thickness.Zero, propertyChanged: Layout);
    public static readonly BindableProperty IsModalProperty = BindableProperty.Create(nameof(IsModal), typeof(bool), typeof(SfBottomSheet), true, propertyChanged: Layout);
    public static readonly BindableProperty FullExpandedRatioProperty = BindableProperty.Create(nameof(FullExpandedRatio), typeof(double), typeof(SfBottomSheet), 1d, propertyChanged: Layout);
    public static readonly BindableProperty ShowGrabberProperty = BindableProperty.Create(nameof(ShowGrabber), typeof(bool), typeof(SfBottomSheet), true, propertyChanged: Layout);
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(SfBottomSheet), default(CornerRadius), propertyChanged: Layout);
    public static readonly BindableProperty ContentWidthModeProperty = BindableProperty.Create(nameof(ContentWidthMode), typeof(BottomSheetContentWidthMode), typeof(SfBottomSheet), BottomSheetContentWidthMode.Full, propertyChanged: Layout);
    public static readonly BindableProperty BottomSheetContentWidthProperty = BindableProperty.Create(nameof(BottomSheetContentWidth), typeof(double), typeof(SfBottomSheet), -1d, propertyChanged: Layout);

    private readonly Grid root = new() { RowDefinitions = { new(GridLength.Star), new(GridLength.Star) } };
    private readonly BoxView overlay = new() { Color = Color.FromArgb("#66000000") };
    private readonly Border sheet = new() { StrokeThickness = 0 };
    private readonly Grid sheetStack = new() { RowDefinitions = { new(GridLength.Auto), new(GridLength.Star) } };
    /// <summary>
    /// In this stub the grabber only draws a bar and takes no gesture. Syncfusion's sheet can be
    /// dragged between its states.
    /// </summary>
    private readonly BoxView grabber = new() { HeightRequest = 4, WidthRequest = 32, CornerRadius = 2, Color = Colors.Gray, Margin = new Thickness(0, 8), HorizontalOptions = LayoutOptions.Center };

    public SfBottomSheet()
    {
        // In this stub, State only raises StateChanged, and the sheet's visibility follows IsOpen
        // alone. So this tap collapses the state but leaves the sheet on screen, whereas
        // Syncfusion's sheet moves to the collapsed position.
        overlay.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => State = BottomSheetState.Collapsed) });
        root.Add(overlay);
        Grid.SetRowSpan(overlay, 2);
        root.Add(sheet, 0, 1);
        sheet.Content = sheetStack;
        Content = root;
        IsVisible = false;
        Layout(this, null!, null!);
    }

    public event EventHandler<StateChangedEventArgs>? StateChanged;

    public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
    public BottomSheetState State { get => (BottomSheetState)GetValue(StateProperty); set => SetValue(StateProperty, value); }
    /// <summary>The states the sheet may take when it opens; FullExpanded only.</summary>
    public BottomSheetAllowedState AllowedState { get => (BottomSheetAllowedState)GetValue(AllowedStateProperty); set => SetValue(AllowedStateProperty, value); }
    public View? BottomSheetContent { get => (View?)GetValue(BottomSheetContentProperty); set => SetValue(BottomSheetContentProperty, value); }
    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }
    public bool IsModal { get => (bool)GetValue(IsModalProperty); set => SetValue(IsModalProperty, value); }
    public double FullExpandedRatio { get => (double)GetValue(FullExpandedRatioProperty); set => SetValue(FullExpandedRatioProperty, value); }
    public bool ShowGrabber { get => (bool)GetValue(ShowGrabberProperty); set => SetValue(ShowGrabberProperty, value); }
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public BottomSheetContentWidthMode ContentWidthMode { get => (BottomSheetContentWidthMode)GetValue(ContentWidthModeProperty); set => SetValue(ContentWidthModeProperty, value); }
    public double BottomSheetContentWidth { get => (double)GetValue(BottomSheetContentWidthProperty); set => SetValue(BottomSheetContentWidthProperty, value); }

    public void Show() => IsOpen = true;

    public void Close() => IsOpen = false;

    private void OnIsOpenChanged(bool open)
    {
        IsVisible = open;
        State = open ? BottomSheetState.FullExpanded : BottomSheetState.Collapsed;
    }

    private static void Layout(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (SfBottomSheet)bindable;
        var ratio = Math.Clamp(view.FullExpandedRatio, 0, 1);
        view.root.RowDefinitions[0].Height = new GridLength(1 - ratio, GridUnitType.Star);
        view.root.RowDefinitions[1].Height = new GridLength(ratio, GridUnitType.Star);
        view.overlay.IsVisible = view.IsModal;
        view.sheet.Padding = view.ContentPadding;
        view.sheet.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(view.CornerRadius.TopLeft, view.CornerRadius.TopRight, 0, 0) };
        view.sheet.WidthRequest = view.ContentWidthMode == BottomSheetContentWidthMode.Custom ? view.BottomSheetContentWidth : -1;
        view.sheet.Background = view.Background is { IsEmpty: false } ? view.Background : Colors.White;
        view.sheetStack.Clear();
        if (view.ShowGrabber) view.sheetStack.Add(view.grabber);
        if (view.BottomSheetContent is not null) view.sheetStack.Add(view.BottomSheetContent, 0, 1);
    }

    protected override void OnPropertyChanged(string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (propertyName == BackgroundProperty.PropertyName) Layout(this, null!, null!);
    }
}
