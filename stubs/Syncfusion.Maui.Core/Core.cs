// Stand-in for Syncfusion.Maui.Core (package not served here): SfBusyIndicator shows a running
// indicator with its Title while IsRunning; SfEffectsView wraps a view, lets touches through when
// ShouldIgnoreTouches and shades it while IsSelected; ConfigureSyncfusionCore hooks into the builder.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;

namespace Syncfusion.Maui.Core
{
    /// <summary>
    /// Only CircularMaterial exists in this stub. Syncfusion's AnimationType offers several other
    /// animations.
    /// </summary>
    public enum AnimationType { CircularMaterial }

    public class SfBusyIndicator : ContentView
    {
        public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(SfBusyIndicator), false, BindingMode.TwoWay);
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(SfBusyIndicator), null, BindingMode.TwoWay);
        public static readonly BindableProperty AnimationTypeProperty = BindableProperty.Create(nameof(AnimationType), typeof(AnimationType), typeof(SfBusyIndicator), AnimationType.CircularMaterial);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfBusyIndicator), Colors.Black);
        public static readonly BindableProperty IndicatorColorProperty = BindableProperty.Create(nameof(IndicatorColor), typeof(Color), typeof(SfBusyIndicator), Colors.SteelBlue);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SfBusyIndicator));

        public SfBusyIndicator()
        {
            var indicator = new ActivityIndicator();
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding(nameof(IsRunning), source: this));
            indicator.SetBinding(ActivityIndicator.ColorProperty, new Binding(nameof(IndicatorColor), source: this));
            var title = new Label { HorizontalTextAlignment = TextAlignment.Center };
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            title.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
            title.SetBinding(Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));
            var stack = new VerticalStackLayout { Spacing = 8, VerticalOptions = LayoutOptions.Center, Children = { indicator, title } };
            stack.SetBinding(IsVisibleProperty, new Binding(nameof(IsRunning), source: this));
            Content = stack;
        }

        public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
        public string? Title { get => (string?)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        /// <summary>The indicator is MAUI's circular one.</summary>
        public AnimationType AnimationType { get => (AnimationType)GetValue(AnimationTypeProperty); set => SetValue(AnimationTypeProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color IndicatorColor { get => (Color)GetValue(IndicatorColorProperty); set => SetValue(IndicatorColorProperty, value); }
        public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    }

    public class SfEffectsView : ContentView
    {
        public static readonly BindableProperty ShouldIgnoreTouchesProperty = BindableProperty.Create(nameof(ShouldIgnoreTouches), typeof(bool), typeof(SfEffectsView), false,
            propertyChanged: (b, _, n) => ((SfEffectsView)b).InputTransparent = (bool)n);
        /// <summary>
        /// Selecting here sets the view's background to one fixed colour. Syncfusion's
        /// SfEffectsView draws its SelectionBackground instead and also offers ripple and highlight
        /// touch effects, which this stub never shows.
        /// </summary>
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(SfEffectsView), false,
            propertyChanged: (b, _, n) => ((SfEffectsView)b).BackgroundColor = (bool)n ? Color.FromArgb("#1F000000") : null);

        public bool ShouldIgnoreTouches { get => (bool)GetValue(ShouldIgnoreTouchesProperty); set => SetValue(ShouldIgnoreTouchesProperty, value); }
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
    }
}

namespace Syncfusion.Maui.Core.Hosting
{
    public static class AppHostBuilderExtensions
    {
        /// <summary>The controls here are built from MAUI views, so the builder needs no extra handler.</summary>
        public static MauiAppBuilder ConfigureSyncfusionCore(this MauiAppBuilder builder) => builder;
    }
}

namespace Syncfusion.Maui.Primitives
{
    // The app imports this namespace without using a type from it; this keeps the import valid.
    internal static class NamespaceAnchor { }
}
