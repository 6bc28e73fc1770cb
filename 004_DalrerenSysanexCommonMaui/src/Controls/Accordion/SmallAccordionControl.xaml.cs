/*
 * Builds an accordion view in code and sets it as this view's content. InitializeComponent
 * registers two converters and a chevron icon style as resources, then creates an SfAccordion that
 * allows any number of sections to be open, including none. The accordion's binding context is
 * this control, so its items follow AccordionItems. Two event-to-command behaviors forward its
 * Expanding and Expanded events to OpeningCommand and OpenedCommand.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.Accordion;

using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Devices;
using Dalreren.Sysanex.Common.Maui.Converters;
using Syncfusion.Maui.Toolkit.Accordion;
using Syncfusion.Maui.Toolkit.Expander;

/// <summary>
///     Control for small accordion
/// </summary>
public partial class SmallAccordionControl : ContentView
{
    /// <summary>
    ///     Defines the AccordionItemsProperty property.
    /// </summary>
    public static readonly BindableProperty AccordionItemsProperty =
        BindableProperty.Create(nameof(AccordionItems),
            typeof(ObservableCollection<AccordionGroupSection>),
            typeof(SmallAccordionControl),
            defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    ///     Defines the IsExpandedProperty property.
    /// </summary>
    public static readonly BindableProperty IsExpandedProperty =
        BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(SmallAccordionControl));

    /// <summary>
    ///     Defines the OpeningCommandProperty property.
    /// </summary>
    public static readonly BindableProperty OpeningCommandProperty =
        BindableProperty.Create(nameof(OpeningCommand), typeof(ICommand), typeof(SmallAccordionControl),
            defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    ///     Defines the OpenedCommandProperty property.
    /// </summary>
    public static readonly BindableProperty OpenedCommandProperty =
        BindableProperty.Create(nameof(OpenedCommand), typeof(ICommand), typeof(SmallAccordionControl),
            defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// Assigned only inside InitializeComponent, so it is null until the constructor has run.
    /// </summary>
    private SfAccordion accordion;

    /// <summary>
    ///     Initializes a new instance of the <see cref="SmallAccordionControl" /> class.
    /// </summary>
    public SmallAccordionControl()
    {
        // Without this call Content stays unset, the resources are never added and no bindings are
        // made.
        InitializeComponent();
    }

    /// <summary>
    ///     Gets or sets the collection of accordion group sections.
    /// </summary>
    public ObservableCollection<AccordionGroupSection> AccordionItems
    {
        // The accordion reads this through its BindableLayout items source binding, so replacing
        // the collection rebuilds the sections.
        get => (ObservableCollection<AccordionGroupSection>)GetValue(AccordionItemsProperty);
        set => SetValue(AccordionItemsProperty, value);
    }

    /// <summary>
    ///     Gets or sets a value indicating whether the accordion is expanded.
    /// </summary>
    public bool IsExpanded
    {
        get => (bool)GetValue(IsExpandedProperty);
        set => SetValue(IsExpandedProperty, value);
    }

    /// <summary>
    ///     Gets or sets the command to execute when the accordion opening.
    /// </summary>
    public ICommand OpeningCommand
    {
        // Read by the behavior bound to the accordion's Expanding event.
        get => (ICommand)GetValue(OpeningCommandProperty);
        set => SetValue(OpeningCommandProperty, value);
    }

    /// <summary>
    ///     Gets or sets the command to execute when the accordion opened.
    /// </summary>
    public ICommand OpenedCommand
    {
        // Read by the behavior bound to the accordion's Expanded event.
        get => (ICommand)GetValue(OpenedCommandProperty);
        set => SetValue(OpenedCommandProperty, value);
    }

    /// <summary>
    /// Resources are added under fixed keys, so a second call would throw on the duplicate keys.
    /// The header icon is 32 units on tablets and 24 otherwise. The command bindings on the
    /// behaviors use names with no source, and they resolve against this control.
    /// </summary>
    private void InitializeComponent()
    {
        const string chevronDown = "chevron_down_icon_24px";
        var iconSize = DeviceInfo.Idiom == DeviceIdiom.Tablet ? 32d : 24d;

        Resources.Add("IsStringNotNullOrEmptyConverter", new IsStringNotNullOrEmptyConverter());
        Resources.Add("ChevronDown", chevronDown);
        Resources.Add("SeparatorConverter", new SeparatorVisibilityConverter());

        var headerIcon = new Style(typeof(Image));
        headerIcon.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End });
        headerIcon.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start });
        headerIcon.Setters.Add(new Setter { Property = Image.SourceProperty, Value = (ImageSource)chevronDown });
        headerIcon.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = iconSize });
        headerIcon.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = iconSize });
        Resources.Add("HeaderIcon", headerIcon);

        accordion = new SfAccordion
        {
            StyleId = "testAccordion",
            ExpandMode = AccordionExpandMode.MultipleOrNone,
            HorizontalOptions = LayoutOptions.Fill,
            HeaderIconPosition = ExpanderIconPosition.None
        };
        accordion.SetBinding(BindableObject.BindingContextProperty, new Binding(".", source: this));
        accordion.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(nameof(AccordionItems)));
        BindableLayout.SetItemTemplate(accordion, CreateSectionItemTemplate(accordion, new DataTemplate(CreateChildItemTemplateContent)));

        var openingBehavior = new EventToCommandBehavior { EventName = "Expanding" };
        openingBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding(nameof(OpeningCommand)));
        accordion.Behaviors.Add(openingBehavior);

        var openedBehavior = new EventToCommandBehavior { EventName = "Expanded" };
        openedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding(nameof(OpenedCommand)));
        accordion.Behaviors.Add(openedBehavior);

        Content = accordion;
    }
}
