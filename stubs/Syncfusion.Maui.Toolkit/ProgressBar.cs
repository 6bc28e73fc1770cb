// Stand-in for Syncfusion.Maui.Toolkit's SfLinearProgressBar (package not served here): a rounded
// track with a fill whose width is Progress percent of it.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Toolkit.ProgressBar;

public class SfLinearProgressBar : ContentView
{
    public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(SfLinearProgressBar), 0d, propertyChanged: Update);
    public static readonly BindableProperty ProgressHeightProperty = BindableProperty.Create(nameof(ProgressHeight), typeof(double), typeof(SfLinearProgressBar), 5d, propertyChanged: Update);
    public static readonly BindableProperty TrackCornerRadiusProperty = BindableProperty.Create(nameof(TrackCornerRadius), typeof(double), typeof(SfLinearProgressBar), 0d, propertyChanged: Update);
    public static readonly BindableProperty ProgressCornerRadiusProperty = BindableProperty.Create(nameof(ProgressCornerRadius), typeof(double), typeof(SfLinearProgressBar), 0d, propertyChanged: Update);
    public static readonly BindableProperty TrackFillProperty = BindableProperty.Create(nameof(TrackFill), typeof(Brush), typeof(SfLinearProgressBar), new SolidColorBrush(Colors.LightGray), propertyChanged: Update);
    public static readonly BindableProperty ProgressFillProperty = BindableProperty.Create(nameof(ProgressFill), typeof(Brush), typeof(SfLinearProgressBar), new SolidColorBrush(Colors.SteelBlue), propertyChanged: Update);
    public static readonly BindableProperty AnimationEasingProperty = BindableProperty.Create(nameof(AnimationEasing), typeof(Easing), typeof(SfLinearProgressBar), Easing.Linear);

    private readonly Grid grid = new() { ColumnDefinitions = { new(GridLength.Star), new(GridLength.Star) } };
    private readonly Border track = new() { StrokeThickness = 0 };
    private readonly Border fill = new() { StrokeThickness = 0 };

    public SfLinearProgressBar()
    {
        grid.Add(track);
        Grid.SetColumnSpan(track, 2);
        grid.Add(fill);
        Content = grid;
        Update(this, null!, null!);
    }

    /// <summary>Percent, 0 to 100.</summary>
    public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }
    public double ProgressHeight { get => (double)GetValue(ProgressHeightProperty); set => SetValue(ProgressHeightProperty, value); }
    public double TrackCornerRadius { get => (double)GetValue(TrackCornerRadiusProperty); set => SetValue(TrackCornerRadiusProperty, value); }
    public double ProgressCornerRadius { get => (double)GetValue(ProgressCornerRadiusProperty); set => SetValue(ProgressCornerRadiusProperty, value); }
    public Brush? TrackFill { get => (Brush?)GetValue(TrackFillProperty); set => SetValue(TrackFillProperty, value); }
    public Brush? ProgressFill { get => (Brush?)GetValue(ProgressFillProperty); set => SetValue(ProgressFillProperty, value); }
    /// <summary>Kept for the caller; progress changes are shown at once.</summary>
    public Easing AnimationEasing { get => (Easing)GetValue(AnimationEasingProperty); set => SetValue(AnimationEasingProperty, value); }

    private static void Update(BindableObject bindable, object oldValue, object newValue)
    {
        var bar = (SfLinearProgressBar)bindable;
        // Progress is clamped to a fixed range of 0 to 100 in this stub, whereas Syncfusion's
        // SfLinearProgressBar measures it against its own Minimum and Maximum properties.
        var progress = Math.Clamp(bar.Progress, 0, 100);
        bar.grid.ColumnDefinitions[0].Width = new GridLength(progress, GridUnitType.Star);
        bar.grid.ColumnDefinitions[1].Width = new GridLength(100 - progress, GridUnitType.Star);
        bar.grid.HeightRequest = bar.ProgressHeight;
        bar.track.Background = bar.TrackFill;
        bar.track.StrokeShape = new RoundRectangle { CornerRadius = bar.TrackCornerRadius };
        bar.fill.Background = bar.ProgressFill;
        bar.fill.StrokeShape = new RoundRectangle { CornerRadius = bar.ProgressCornerRadius };
        bar.fill.IsVisible = progress > 0;
    }
}
