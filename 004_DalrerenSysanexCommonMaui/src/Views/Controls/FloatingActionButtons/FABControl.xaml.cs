/*
 * A floating action button whose text label collapses when an attached ScrollView or ItemsView
 * scrolls down past a threshold, and expands again once scrolling returns to the top. Size changes
 * of the leading, body and trailing hosts update cached widths. UpdateLayoutDimensions scales
 * those widths by animationProgress, sizes the hosts and a SkiaSharp canvas from them, and redraws
 * a rounded background. Collapsing fades the label out and then shrinks progress to 0. Expanding
 * grows progress to 1 and then fades the label in. Each new transition cancels the previous one
 * through the shared animationCts, and detaching the handler unhooks the scroll events.
 */
using System.Windows.Input;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
namespace Dalreren.Sysanex.Common.Maui.Views.Controls.FloatingActionButtons;

public partial class FABControl : ContentView
{
    /// <summary>
    /// Offsets at or above this value collapse the button, but expanding needs an offset of 0 or
    /// less, so offsets between 0 and 40 leave the current state unchanged.
    /// </summary>
    const double CollapseThreshold = 40;
    const double SpacerWidth = 8;
    const uint AnimationDuration = 250;

    readonly double horizontalPadding;
    readonly double verticalPadding;

    bool isCollapsed;
    /// <summary>
    /// A value of 1 means fully expanded and 0 means collapsed; it scales the body width and the
    /// body spacer.
    /// </summary>
    double animationProgress = 1.0;
    CancellationTokenSource animationCts;
    /// <summary>
    /// The widest body width seen while expanded. Zero means unknown and triggers a fresh Measure
    /// of the label.
    /// </summary>
    double bodyNaturalWidth;
    double leadingWidth;
    double trailingWidth;

    public FABControl()
    {
        InitializeComponent();

        // Applied on both the left and the right side, so the total horizontal padding is twice
        // this value.
        horizontalPadding = DeviceInfo.Current.Idiom == DeviceIdiom.Tablet
            ? 32
            : 16;

        verticalPadding = 16;

        // All three hosts share one handler, which caches the reporting host's width and then
        // relayouts.
        BodyHost.SizeChanged += OnContentSizeChanged;
        LeadingHost.SizeChanged += OnContentSizeChanged;
        TrailingHost.SizeChanged += OnContentSizeChanged;

        // The change callback does not run for the default value, so the label is seeded here.
        BodyLabel?.Text = BodyText;
    }

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    public View LeadingView
    {
        get => (View)GetValue(LeadingViewProperty);
        set => SetValue(LeadingViewProperty, value);
    }

    public string BodyText
    {
        get => (string)GetValue(BodyTextProperty);
        set => SetValue(BodyTextProperty, value);
    }

    public View TrailingView
    {
        get => (View)GetValue(TrailingViewProperty);
        set => SetValue(TrailingViewProperty, value);
    }

    public ScrollView ScrollView
    {
        get => (ScrollView)GetValue(ScrollViewProperty);
        set => SetValue(ScrollViewProperty, value);
    }

    public ItemsView ItemsView
    {
        get => (ItemsView)GetValue(ItemsViewProperty);
        set => SetValue(ItemsViewProperty, value);
    }

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(FABControl));

    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(FABControl));

    public static readonly BindableProperty LeadingViewProperty =
        BindableProperty.Create(nameof(LeadingView), typeof(View), typeof(FABControl), propertyChanged: OnLeadingViewChanged);

    public static readonly BindableProperty BodyTextProperty =
        BindableProperty.Create(nameof(BodyText), typeof(string), typeof(FABControl), defaultValue: string.Empty, propertyChanged: OnBodyTextChanged);

    public static readonly BindableProperty TrailingViewProperty =
        BindableProperty.Create(nameof(TrailingView), typeof(View), typeof(FABControl), propertyChanged: OnTrailingViewChanged);

    public static readonly BindableProperty ScrollViewProperty =
        BindableProperty.Create(nameof(ScrollView), typeof(ScrollView), typeof(FABControl), propertyChanged: OnScrollViewChanged);

    public static readonly BindableProperty ItemsViewProperty =
        BindableProperty.Create(nameof(ItemsView), typeof(ItemsView), typeof(FABControl), propertyChanged: OnItemsViewChanged);

    static void OnLeadingViewChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is FABControl control)
            SetHostContent(control.LeadingHost, newValue as View);
    }

    static void OnBodyTextChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is FABControl control)
        {
            control.BodyLabel?.Text = newValue as string ?? string.Empty;
            // Clearing the cache forces the next layout to measure the new text. Without this,
            // Math.Max in OnContentSizeChanged would keep the old, possibly wider width.
            control.bodyNaturalWidth = 0;
        }
    }

    static void OnTrailingViewChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is FABControl control)
            SetHostContent(control.TrailingHost, newValue as View);
    }

    static void OnScrollViewChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not FABControl control)
            return;

        // The old source is unhooked before the new one is hooked, so scrolling in a replaced view
        // no longer drives the button.
        if (oldValue is ScrollView oldScroll)
            oldScroll.Scrolled -= control.OnScrollViewScrolled;
        if (newValue is ScrollView newScroll)
            newScroll.Scrolled += control.OnScrollViewScrolled;
    }

    static void OnItemsViewChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not FABControl control)
            return;

        if (oldValue is ItemsView oldView)
            oldView.Scrolled -= control.OnItemsViewScrolled;
        if (newValue is ItemsView newView)
            newView.Scrolled += control.OnItemsViewScrolled;
    }

    void OnContentSizeChanged(object sender, EventArgs e)
    {
        // Zero widths are skipped so a host that has not been laid out keeps its last known width.
        // The body is not recorded while collapsed because its shrunken width would understate the
        // natural width.
        if (sender == LeadingHost && LeadingHost.Width > 0)
            leadingWidth = LeadingHost.Width;
        else if (sender == TrailingHost && TrailingHost.Width > 0)
            trailingWidth = TrailingHost.Width;
        else if (sender == BodyHost && BodyHost.Width > 0 && !isCollapsed)
            bodyNaturalWidth = Math.Max(bodyNaturalWidth, BodyHost.Width);

        UpdateLayout();
    }

    void OnScrollViewScrolled(object sender, ScrolledEventArgs e)
    {
        HandleScrollOffset(e.ScrollY);
    }

    void OnItemsViewScrolled(object sender, ItemsViewScrolledEventArgs e)
    {
        HandleScrollOffset(e.VerticalOffset);
    }

    void HandleScrollOffset(double verticalOffset)
    {
        // For example, an offset of 55 while expanded collapses the button, 20 does nothing, and 0
        // while collapsed expands it. The tasks are discarded, and cancellation is caught inside
        // them.
        if (verticalOffset >= CollapseThreshold && !isCollapsed)
            _ = CollapseAsync();
        else if (verticalOffset <= 0 && isCollapsed)
            _ = ExpandAsync();
    }

    async Task CollapseAsync()
    {
        // Cancelling stops a running expand midway. The interrupted method sees the cancellation
        // and skips its remaining step.
        animationCts?.Cancel();
        animationCts?.Dispose();
        animationCts = new();
        var token = animationCts.Token;

        // The flag is set even when there is no text, so the state still tracks scrolling and body
        // size reports are ignored while collapsed.
        isCollapsed = true;

        if (!HasBodyText())
        {
            return;
        }

        try
        {
            // The text fades out before the width shrinks. The fade is not tied to the token, so
            // cancellation is checked after it finishes.
            await BodyLabel.FadeToAsync(0, AnimationDuration, Easing.CubicOut);
            if (token.IsCancellationRequested)
                return;

            // Starting from the current progress lets an interrupted expand reverse smoothly from
            // its partial width.
            await AnimateProgressAsync(animationProgress, 0, token);
        }
        catch (TaskCanceledException) { }
    }

    async Task ExpandAsync()
    {
        animationCts?.Cancel();
        animationCts?.Dispose();
        animationCts = new();
        var token = animationCts.Token;

        isCollapsed = false;

        if (!HasBodyText())
        {
            return;
        }

        // The natural width must be known first, otherwise growing progress to 1 would still
        // produce a zero body width.
        if (bodyNaturalWidth == 0)
            bodyNaturalWidth = BodyLabel.Measure(double.PositiveInfinity, double.PositiveInfinity).Width;

        try
        {
            // The label stays invisible while its host widens, so no clipped text shows during the
            // animation.
            BodyLabel.Opacity = 0;
            await AnimateProgressAsync(animationProgress, 1, token);
            if (token.IsCancellationRequested)
                return;

            await BodyLabel.FadeToAsync(1, AnimationDuration, Easing.CubicOut);
        }
        catch (TaskCanceledException) { }
    }

    /// <summary>
    /// Wraps a Commit-based animation in a task. The task completes when the animation finishes, or
    /// is cancelled when the token fires, which also aborts the named animation. Awaiting a
    /// cancelled task throws TaskCanceledException, which the callers catch.
    /// </summary>
    Task<bool> AnimateProgressAsync(double from, double to, CancellationToken token)
    {
        var tcs = new TaskCompletionSource<bool>();
        var registration = token.Register(() =>
        {
            this.AbortAnimation("FABAnimation");
            tcs.TrySetCanceled(token);
        });

        // Any running animation with the same name is aborted before the new one is committed.
        this.AbortAnimation("FABAnimation");

        // Ticks every 16 ms. Each tick stores the progress and recomputes every dimension.
        new Animation(v =>
        {
            animationProgress = v;
            UpdateLayoutDimensions();
        },
            from, to)
        .Commit(this, "FABAnimation", 16, AnimationDuration, Easing.CubicOut,
            (v, c) =>
            {
                registration.Dispose();
                tcs.TrySetResult(true);
            });

        return tcs.Task;
    }

    void UpdateLayout()
    {
        if (bodyNaturalWidth == 0 && HasBodyText())
        {
            bodyNaturalWidth = BodyLabel.Measure(double.PositiveInfinity, double.PositiveInfinity).Width;
        }

        UpdateLayoutDimensions();
    }

    void UpdateLayoutDimensions()
    {
        // Example: natural width 120, progress 0.5, leading 24, no trailing view, phone padding
        // 16. The body is 60 and the margin 4, so content is 24+4+60=88, the total width is
        // 88+32=120, and the height is 24+32=56.
        double animatedBodyWidth = bodyNaturalWidth * animationProgress;
        double bodyMargin = SpacerWidth * animationProgress;
        // With a trailing view, its spacer stays a full 8 so it keeps its gap from the leading
        // view after the body collapses.
        double trailingMargin = TrailingView is not null ? SpacerWidth : SpacerWidth * animationProgress;

        double totalContentWidth = leadingWidth;
        if (animatedBodyWidth > 0)
            totalContentWidth += bodyMargin + animatedBodyWidth;
        if (TrailingView is not null)
            totalContentWidth += trailingMargin + trailingWidth;

        double totalWidth = totalContentWidth + (horizontalPadding * 2);
        // The height derives from the leading and trailing widths, so those views are treated as
        // square icons.
        double height = Math.Max(leadingWidth, trailingWidth) + (verticalPadding * 2);

        BackgroundCanvas.WidthRequest = totalWidth;
        BackgroundCanvas.HeightRequest = height;

        BodyHost.Margin = new Thickness(bodyMargin, 0, 0, 0);
        BodyHost.WidthRequest = animatedBodyWidth;
        // Widths below 0.1 hide the host so it does not render a sliver.
        BodyHost.IsVisible = animatedBodyWidth > 0.1;

        if (TrailingView is not null)
            TrailingHost.Margin = new Thickness(trailingMargin, 0, 0, 0);

        BackgroundCanvas.InvalidateSurface();
    }

    void OnPaintSurface(object sender, SKPaintSurfaceEventArgs e)
    {
        var canvas = e.Surface.Canvas;
        canvas.Clear();

        var info = e.Info;
        int width = info.Width;
        int height = info.Height;

        if (width <= 0 || height <= 0)
            return;

        var color = GetButtonColor();

        using var paint = new SKPaint
        {
            Color = color,
            IsAntialias = true,
            Style = SKPaintStyle.Fill
        };

        var rect = new SKRect(0, 0, width, height);
        // A radius of half the height gives fully rounded ends, which makes a circle when width
        // equals height. The values are surface pixels.
        int radius = height / 2;
        canvas.DrawRoundRect(rect, radius, radius, paint);
    }

    static SKColor GetButtonColor()
    {
        // MAUI color channels are 0 to 1 and are scaled to bytes. The fixed fallback color is used
        // when the resource is missing or is not a Color.
        if (Application.Current?.Resources.TryGetValue("ButtonsLinks", out var resource) == true
            && resource is Color color)
        {
            return new((byte)(color.Red * 255), (byte)(color.Green * 255), (byte)(color.Blue * 255), (byte)(color.Alpha * 255));
        }

        return new SKColor(0, 118, 187);
    }

    static void SetHostContent(Grid host, View content)
    {
        host.Clear();

        if (content is not null)
            host.Add(content);

        // A hidden empty host takes no room in the layout.
        host.IsVisible = content is not null;
    }

    bool HasBodyText()
    {
        // Whitespace-only text counts as none, so collapse and expand change only the state and
        // skip both animations.
        return !string.IsNullOrWhiteSpace(BodyText);
    }

    protected override void OnHandlerChanging(HandlerChangingEventArgs args)
    {
        // A null new handler means the control is being detached, so the scroll subscriptions and
        // any pending animation are released.
        if (args.NewHandler is null)
        {
            if (ScrollView is not null)
                ScrollView.Scrolled -= OnScrollViewScrolled;
            if (ItemsView is not null)
                ItemsView.Scrolled -= OnItemsViewScrolled;

            animationCts?.Cancel();
            animationCts?.Dispose();
        }

        base.OnHandlerChanging(args);
    }
}
