// Stand-in for Syncfusion.Maui.Toolkit's SfAccordion and AccordionItem (package not served here):
// a vertical list of expander items (usually made by BindableLayout from ItemsSource); ExpandMode
// decides whether expanding one collapses the others and whether all may be collapsed.
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Toolkit.Expander;

namespace Syncfusion.Maui.Toolkit.Accordion;

public enum AccordionExpandMode { Single, SingleOrNone, Multiple, MultipleOrNone }

public class AccordionItem : SfExpander
{
    public static readonly BindableProperty HeaderBackgroundProperty = BindableProperty.Create(nameof(HeaderBackground), typeof(Brush), typeof(AccordionItem),
        propertyChanged: (b, _, _) => ((AccordionItem)b).ApplyHeaderBackground());

    public Brush? HeaderBackground { get => (Brush?)GetValue(HeaderBackgroundProperty); set => SetValue(HeaderBackgroundProperty, value); }

    protected override void OnPropertyChanged(string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (propertyName == HeaderProperty.PropertyName) ApplyHeaderBackground();
    }

    private void ApplyHeaderBackground()
    {
        if (Header is not null && IsSet(HeaderBackgroundProperty)) Header.Background = HeaderBackground;
    }
}

public class SfAccordion : VerticalStackLayout
{
    public static readonly BindableProperty ExpandModeProperty = BindableProperty.Create(nameof(ExpandMode), typeof(AccordionExpandMode), typeof(SfAccordion), AccordionExpandMode.Single);
    public static readonly BindableProperty HeaderIconPositionProperty = BindableProperty.Create(nameof(HeaderIconPosition), typeof(ExpanderIconPosition), typeof(SfAccordion), ExpanderIconPosition.End,
        propertyChanged: (b, _, n) => { foreach (var item in ((SfAccordion)b).OfType<AccordionItem>()) item.HeaderIconPosition = (ExpanderIconPosition)n; });

    private bool switching;

    public SfAccordion()
    {
        ChildAdded += (_, e) =>
        {
            if (e.Element is not AccordionItem item) return;
            item.HeaderIconPosition = HeaderIconPosition;
            item.Expanding += OnItemExpanding;
            item.Collapsing += OnItemCollapsing;
            item.Expanded += OnItemExpanded;
        };
        ChildRemoved += (_, e) =>
        {
            if (e.Element is not AccordionItem item) return;
            item.Expanding -= OnItemExpanding;
            item.Collapsing -= OnItemCollapsing;
            item.Expanded -= OnItemExpanded;
        };
    }

    /// <summary>
    /// Only Expanding and Expanded are raised by this stub's accordion. Syncfusion's SfAccordion
    /// also raises Collapsing and Collapsed.
    /// </summary>
    public event EventHandler<ExpandingAndCollapsingEventArgs>? Expanding;
    public event EventHandler<ExpandedAndCollapsedEventArgs>? Expanded;

    public AccordionExpandMode ExpandMode { get => (AccordionExpandMode)GetValue(ExpandModeProperty); set => SetValue(ExpandModeProperty, value); }
    public ExpanderIconPosition HeaderIconPosition { get => (ExpanderIconPosition)GetValue(HeaderIconPositionProperty); set => SetValue(HeaderIconPositionProperty, value); }

    private void OnItemExpanding(object? sender, ExpandingAndCollapsingEventArgs e)
    {
        Expanding?.Invoke(sender, e);
        if (e.Cancel || ExpandMode is not (AccordionExpandMode.Single or AccordionExpandMode.SingleOrNone)) return;
        switching = true;
        foreach (var other in this.OfType<AccordionItem>().Where(i => i != sender && i.IsExpanded).ToList())
            other.IsExpanded = false;
        switching = false;
    }

    // In Single and Multiple modes the last expanded item stays open.
    private void OnItemCollapsing(object? sender, ExpandingAndCollapsingEventArgs e) =>
        e.Cancel |= !switching && ExpandMode is AccordionExpandMode.Single or AccordionExpandMode.Multiple
            && this.OfType<AccordionItem>().Count(i => i.IsExpanded) == 1;

    private void OnItemExpanded(object? sender, ExpandedAndCollapsedEventArgs e) => Expanded?.Invoke(sender, e);
}
