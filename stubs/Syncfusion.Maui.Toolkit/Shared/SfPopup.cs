// Stand-in for SfPopup of Syncfusion.Maui.Toolkit and of Syncfusion.Maui.Popup (packages not served
// here; this file is built into both). The popup itself takes no room where it is declared: while
// IsOpen it lays a layer over its page (header with title and close button, the message or the
// ContentTemplate's view bound to the popup's BindingContext, footer), centred or next to a view.
// Opening/Closing come first and can cancel; Show/Dismiss/ShowRelativeToView set IsOpen.
using System.ComponentModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

#if TOOLKIT
namespace Syncfusion.Maui.Toolkit.Popup;
#else
namespace Syncfusion.Maui.Popup;
#endif

public enum PopupAutoSizeMode { None, Both }

public enum PopupOverlayMode { Transparent }

public enum PopupRelativePosition { AlignTop, AlignBottom }

public class PopupStyle
{
    public Color? PopupBackground { get; set; }
    public Color? OverlayColor { get; set; }
    public Color? Stroke { get; set; }
    public double StrokeThickness { get; set; } = 1;
    public bool HasShadow { get; set; }
    public CornerRadius CornerRadius { get; set; }
    public ImageSource? CloseButtonIcon { get; set; }
    public string? HeaderFontFamily { get; set; }
    public string? FooterFontFamily { get; set; }
    public string? MessageFontFamily { get; set; }
}

public class SfPopup : View
{
    private const string LayerHostId = "SfPopupLayerHost";

    public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPopup), false, BindingMode.TwoWay,
        propertyChanged: (b, o, n) => ((SfPopup)b).OnIsOpenChanged((bool)o, (bool)n));
    public static readonly BindableProperty HeaderTitleProperty = BindableProperty.Create(nameof(HeaderTitle), typeof(string), typeof(SfPopup), propertyChanged: Refresh);
    public static readonly BindableProperty MessageProperty = BindableProperty.Create(nameof(Message), typeof(string), typeof(SfPopup), propertyChanged: Refresh);
    public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(SfPopup), propertyChanged: Refresh);
    public static readonly BindableProperty ShowHeaderProperty = BindableProperty.Create(nameof(ShowHeader), typeof(bool), typeof(SfPopup), true, propertyChanged: Refresh);
    public static readonly BindableProperty ShowFooterProperty = BindableProperty.Create(nameof(ShowFooter), typeof(bool), typeof(SfPopup), false, propertyChanged: Refresh);
    public static readonly BindableProperty ShowCloseButtonProperty = BindableProperty.Create(nameof(ShowCloseButton), typeof(bool), typeof(SfPopup), false, propertyChanged: Refresh);
    public static readonly BindableProperty ShowOverlayAlwaysProperty = BindableProperty.Create(nameof(ShowOverlayAlways), typeof(bool), typeof(SfPopup), true, propertyChanged: Refresh);
    public static readonly BindableProperty OverlayModeProperty = BindableProperty.Create(nameof(OverlayMode), typeof(PopupOverlayMode), typeof(SfPopup), PopupOverlayMode.Transparent);
    public static readonly BindableProperty AutoSizeModeProperty = BindableProperty.Create(nameof(AutoSizeMode), typeof(PopupAutoSizeMode), typeof(SfPopup), PopupAutoSizeMode.None, propertyChanged: Refresh);
    public static readonly BindableProperty AnimationDurationProperty = BindableProperty.Create(nameof(AnimationDuration), typeof(double), typeof(SfPopup), 300d);
    public static readonly BindableProperty PopupStyleProperty = BindableProperty.Create(nameof(PopupStyle), typeof(PopupStyle), typeof(SfPopup), propertyChanged: Refresh);

    private View? layer, body, anchor;
    private PopupRelativePosition relativePosition;
    private double offsetX, offsetY;
    private bool reverting;

    public event EventHandler<CancelEventArgs>? Opening;
    public event EventHandler<CancelEventArgs>? Closing;

    public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
    public string? HeaderTitle { get => (string?)GetValue(HeaderTitleProperty); set => SetValue(HeaderTitleProperty, value); }
    public string? Message { get => (string?)GetValue(MessageProperty); set => SetValue(MessageProperty, value); }
    public DataTemplate? ContentTemplate { get => (DataTemplate?)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
    public bool ShowHeader { get => (bool)GetValue(ShowHeaderProperty); set => SetValue(ShowHeaderProperty, value); }
    public bool ShowFooter { get => (bool)GetValue(ShowFooterProperty); set => SetValue(ShowFooterProperty, value); }
    public bool ShowCloseButton { get => (bool)GetValue(ShowCloseButtonProperty); set => SetValue(ShowCloseButtonProperty, value); }
    /// <summary>False: the layer under the popup stays clear.</summary>
    public bool ShowOverlayAlways { get => (bool)GetValue(ShowOverlayAlwaysProperty); set => SetValue(ShowOverlayAlwaysProperty, value); }
    public PopupOverlayMode OverlayMode { get => (PopupOverlayMode)GetValue(OverlayModeProperty); set => SetValue(OverlayModeProperty, value); }
    /// <summary>Both: the popup's height follows its content (a WidthRequest set on the popup still applies); None: HeightRequest applies.</summary>
    public PopupAutoSizeMode AutoSizeMode { get => (PopupAutoSizeMode)GetValue(AutoSizeModeProperty); set => SetValue(AutoSizeModeProperty, value); }
    /// <summary>Kept for the caller; the popup opens and closes at once.</summary>
    public double AnimationDuration { get => (double)GetValue(AnimationDurationProperty); set => SetValue(AnimationDurationProperty, value); }
    public PopupStyle? PopupStyle { get => (PopupStyle?)GetValue(PopupStyleProperty); set => SetValue(PopupStyleProperty, value); }

    public void Show() { anchor = null; IsOpen = true; }

    public void Dismiss() => IsOpen = false;

    /// <summary>Opens next to the view: below it (AlignBottom) or above it (AlignTop), moved by the offsets.</summary>
    public void ShowRelativeToView(View view, PopupRelativePosition position, double absoluteX = 0, double absoluteY = 0)
    {
        (anchor, relativePosition, offsetX, offsetY) = (view, position, absoluteX, absoluteY);
        if (IsOpen) Present(); else IsOpen = true;
    }

    private static void Refresh(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is SfPopup { IsOpen: true } popup) popup.Present();
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        if (body is not null) body.BindingContext = BindingContext;
    }

    private void OnIsOpenChanged(bool oldValue, bool newValue)
    {
        if (reverting) return;
        var args = new CancelEventArgs();
        (newValue ? Opening : Closing)?.Invoke(this, args);
        if (args.Cancel)
        {
            reverting = true;
            IsOpen = oldValue;
            reverting = false;
            return;
        }
        if (newValue) Present(); else Hide();
    }

    private void Present()
    {
        Hide();
        var page = FindPage();
        if (page is null) return;

        var style = PopupStyle ?? new PopupStyle();
        var stack = new VerticalStackLayout { Spacing = 8, Padding = 12 };
        if (ShowHeader)
        {
            var header = new Grid { ColumnDefinitions = { new(GridLength.Star), new(GridLength.Auto) } };
            header.Add(new Label { Text = HeaderTitle, FontFamily = style.HeaderFontFamily, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center });
            if (ShowCloseButton)
                header.Add(new Button { Text = "✕", ImageSource = style.CloseButtonIcon, AutomationId = "PopupCloseButton", Command = new Command(Dismiss) }, 1);
            stack.Add(header);
        }
        var template = ContentTemplate is DataTemplateSelector selector ? selector.SelectTemplate(BindingContext, this) : ContentTemplate;
        body = template?.CreateContent() as View ?? new Label { Text = Message, FontFamily = style.MessageFontFamily };
        body.BindingContext = BindingContext;
        stack.Add(body);
        if (ShowFooter)
            stack.Add(new Button { Text = "OK", FontFamily = style.FooterFontFamily, HorizontalOptions = LayoutOptions.End, Command = new Command(Dismiss) });

        var frame = new Border
        {
            Content = stack,
            Background = style.PopupBackground ?? (Background is { IsEmpty: false } ? Background : Colors.White),
            Stroke = style.Stroke,
            StrokeThickness = style.StrokeThickness,
            StrokeShape = new RoundRectangle { CornerRadius = style.CornerRadius },
            Shadow = style.HasShadow ? new Shadow { Radius = 8, Opacity = 0.2f, Offset = new Point(0, 2) } : null,
            WidthRequest = WidthRequest,
            HeightRequest = AutoSizeMode == PopupAutoSizeMode.Both ? -1 : HeightRequest,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
        };
        frame.GestureRecognizers.Add(new TapGestureRecognizer()); // taps on the popup stay on it
        if (anchor is not null) PlaceNextTo(frame, page);

        var overlay = new Grid { Background = ShowOverlayAlways ? style.OverlayColor ?? Color.FromArgb("#80000000") : Colors.Transparent };
        overlay.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(Dismiss) });
        overlay.Add(frame);

        // The page's content and the open popup layers share a grid that becomes the page's content.
        // Content that took the page's binding context is bound to it, so moving it never clears it.
        if (page.Content is not Grid { ClassId: LayerHostId } host)
        {
            var original = page.Content;
            if (original is not null && ReferenceEquals(original.BindingContext, page.BindingContext))
                original.SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: page));
            host = new Grid { ClassId = LayerHostId };
            page.Content = host;
            if (original is not null) host.Add(original);
        }
        host.Add(overlay);
        layer = overlay;
    }

    private void PlaceNextTo(View frame, Page page)
    {
        double x = offsetX, y = 0;
        for (Element? e = anchor; e is VisualElement visual && e != page; e = e.Parent)
        {
            x += visual.X;
            y += visual.Y;
        }
        frame.HorizontalOptions = LayoutOptions.Start;
        if (relativePosition == PopupRelativePosition.AlignTop)
        {
            frame.VerticalOptions = LayoutOptions.End;
            frame.Margin = new Thickness(x, 0, 0, Math.Max(0, page.Height - y - offsetY));
        }
        else
        {
            frame.VerticalOptions = LayoutOptions.Start;
            frame.Margin = new Thickness(x, y + anchor!.Height + offsetY, 0, 0);
        }
    }

    private void Hide()
    {
        (layer?.Parent as Grid)?.Remove(layer);
        (layer, body) = (null, null);
    }

    private ContentPage? FindPage()
    {
        for (Element? e = (Element?)anchor ?? this; e is not null; e = e.Parent)
            if (e is ContentPage page) return page;
        var current = Shell.Current?.CurrentPage ?? Application.Current?.Windows.FirstOrDefault()?.Page;
        if (current is NavigationPage navigation) current = navigation.CurrentPage;
        return current?.Navigation.ModalStack.LastOrDefault() as ContentPage ?? current as ContentPage;
    }
}
