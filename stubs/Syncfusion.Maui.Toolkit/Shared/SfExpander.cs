// Stand-in for SfExpander of Syncfusion.Maui.Toolkit and of Syncfusion.Maui.Expander (packages not
// served here; this file is built into both): a header that toggles IsExpanded when tapped, and a
// content shown only while expanded. Expanding/Collapsing come first and can cancel the change;
// Expanded follows an expansion.
using System.ComponentModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

#if TOOLKIT
namespace Syncfusion.Maui.Toolkit.Expander;
#else
namespace Syncfusion.Maui.Expander;
#endif

public enum ExpanderIconPosition { Start, End, None }

public class ExpandingAndCollapsingEventArgs : CancelEventArgs { }

public class ExpandedAndCollapsedEventArgs : EventArgs { }

[ContentProperty(nameof(Content))]
public class SfExpander : VerticalStackLayout
{
    public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(View), typeof(SfExpander),
        propertyChanged: (b, o, n) => ((SfExpander)b).OnHeaderChanged(o as View, n as View));
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(SfExpander),
        propertyChanged: (b, o, _) => ((SfExpander)b).UpdateContent(o as View));
    public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(SfExpander), false, BindingMode.TwoWay,
        propertyChanged: (b, o, n) => ((SfExpander)b).OnIsExpandedChanged((bool)o, (bool)n));
    public static readonly BindableProperty HeaderIconPositionProperty = BindableProperty.Create(nameof(HeaderIconPosition), typeof(ExpanderIconPosition), typeof(SfExpander), ExpanderIconPosition.End,
        propertyChanged: (b, _, _) => ((SfExpander)b).UpdateIcon());
    public static readonly BindableProperty AnimationDurationProperty = BindableProperty.Create(nameof(AnimationDuration), typeof(double), typeof(SfExpander), 300d);
    public static readonly BindableProperty AnimationEasingProperty = BindableProperty.Create(nameof(AnimationEasing), typeof(Easing), typeof(SfExpander), Easing.Linear);

    private readonly Grid headerRow = new() { ColumnDefinitions = { new(GridLength.Auto), new(GridLength.Star), new(GridLength.Auto) } };
    private readonly Label icon = new() { VerticalOptions = LayoutOptions.Center };
    private bool reverting;

    public SfExpander()
    {
        headerRow.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsExpanded = !IsExpanded) });
        headerRow.Add(icon);
        Add(headerRow);
        UpdateIcon();
    }

    public event EventHandler<ExpandingAndCollapsingEventArgs>? Expanding;
    public event EventHandler<ExpandingAndCollapsingEventArgs>? Collapsing;
    public event EventHandler<ExpandedAndCollapsedEventArgs>? Expanded;

    public View? Header { get => (View?)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
    public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
    public ExpanderIconPosition HeaderIconPosition { get => (ExpanderIconPosition)GetValue(HeaderIconPositionProperty); set => SetValue(HeaderIconPositionProperty, value); }
    /// <summary>Kept for the caller; the change is shown at once, without animation.</summary>
    public double AnimationDuration { get => (double)GetValue(AnimationDurationProperty); set => SetValue(AnimationDurationProperty, value); }
    public Easing AnimationEasing { get => (Easing)GetValue(AnimationEasingProperty); set => SetValue(AnimationEasingProperty, value); }

    private void OnHeaderChanged(View? oldHeader, View? newHeader)
    {
        if (oldHeader is not null) headerRow.Remove(oldHeader);
        if (newHeader is not null) headerRow.Add(newHeader, 1);
    }

    private void UpdateContent(View? oldContent = null)
    {
        if (oldContent is not null) Remove(oldContent);
        if (Content is null) return;
        if (IsExpanded && !Contains(Content)) Add(Content);
        else if (!IsExpanded) Remove(Content);
    }

    private void UpdateIcon()
    {
        icon.IsVisible = HeaderIconPosition != ExpanderIconPosition.None;
        icon.Text = IsExpanded ? "⌃" : "⌄";
        Grid.SetColumn(icon, HeaderIconPosition == ExpanderIconPosition.Start ? 0 : 2);
    }

    private void OnIsExpandedChanged(bool oldValue, bool newValue)
    {
        if (reverting) return;
        var args = new ExpandingAndCollapsingEventArgs();
        (newValue ? Expanding : Collapsing)?.Invoke(this, args);
        if (args.Cancel)
        {
            reverting = true;
            IsExpanded = oldValue;
            reverting = false;
            return;
        }
        UpdateContent();
        UpdateIcon();
        if (newValue) Expanded?.Invoke(this, new ExpandedAndCollapsedEventArgs());
    }
}
