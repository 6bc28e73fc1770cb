/*
 * Builds a settings card entirely in code: an icon on the left and, beside it, a heading row with
 * a badge and a chevron, a description, and a lower area holding the current value, an "Off" label
 * and a switch. The constructor hands CreateCardTemplate to a ControlTemplate, and every element
 * in the built tree reads the card's bindable properties through bindings whose source is the
 * templated parent. IsEnabled decides what the lower area shows: the up-down icon and the switch
 * follow it, and the "Off" label shows its inverse. Colours, shapes, fonts and styles are looked
 * up by key in Application.Current.Resources while the tree is built, so those keys must already
 * be registered. OnHandlerChanged copies AutomationId onto the native Windows element.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Layouts;
using Dalreren.Sysanex.Common.Maui.Controls.Switches;
using Dalreren.Sysanex.Common.Maui.Extensions;
using Dalreren.Sysanex.Common.Maui.Extensions.Localizations;
using Dalreren.Sysanex.Common.Maui.Utils;
using System.Windows.Input;

namespace Dalreren.Sysanex.Common.Maui.Controls.SettingCards;

public partial class SettingsCardControl : TemplatedView
{
    public SettingsCardControl()
    {
        // The method group is passed, not a built view, so the factory runs each time the template
        // is applied and each card gets its own elements and its own name scope.
        ControlTemplate = new ControlTemplate(CreateCardTemplate);
    }

    protected override void OnHandlerChanged()
    {
        base.OnHandlerChanged();
        // Handler is null while the control is detached, and the pattern match only succeeds when
        // the platform view is a WinUI DependencyObject; a null AutomationId is never written.
        if ((Handler is not null && Handler.PlatformView is Microsoft.UI.Xaml.DependencyObject platformView) && AutomationId is not null)
        {
            // Puts the MAUI AutomationId on the native element's automation property, so Windows
            // UI automation finds the card by the same id.
            platformView.SetValue(Microsoft.UI.Xaml.Automation.AutomationProperties.AutomationIdProperty, AutomationId);
        }
    }

    /// <summary>
    /// Shown by the CardImage in the left column through a template binding.
    /// </summary>
    public static readonly BindableProperty LeftIconSourceProperty = BindableProperty.Create(nameof(LeftIconSource), typeof(ImageSource), typeof(SettingsCardControl), propertyChanged: LeftIconSourcePropertyChanged);
    public ImageSource LeftIconSource
    {
        get => (ImageSource)GetValue(LeftIconSourceProperty);
        set => SetValue(LeftIconSourceProperty, value);
    }

    public static readonly BindableProperty HeadingProperty = BindableProperty.Create(nameof(Heading), typeof(string), typeof(SettingsCardControl));
    public string Heading
    {
        get => (string)GetValue(HeadingProperty);
        set => SetValue(HeadingProperty, value);
    }

    /// <summary>
    /// Shown in DescriptionLabel under the heading; the Disabled visual state recolours it.
    /// </summary>
    public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(SettingsCardControl), defaultBindingMode: BindingMode.OneWay, propertyChanged: DescriptionPropertyChanged);
    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    /// <summary>
    /// Bound in two places, the tap gesture on the heading and description stack and the chevron
    /// button, so a tap on either runs the same command.
    /// </summary>
    public static readonly BindableProperty CardTappedCommandProperty = BindableProperty.Create(nameof(CardTappedCommand), typeof(ICommand), typeof(SettingsCardControl));
    public ICommand CardTappedCommand
    {
        get => (ICommand)GetValue(CardTappedCommandProperty);
        set => SetValue(CardTappedCommandProperty, value);
    }

    /// <summary>
    /// TwoWay by default, so a consumer's binding to IsSwitchOn is two-way unless a mode is given;
    /// the template binds the switch's IsOn to it.
    /// </summary>
    public static readonly BindableProperty IsSwitchOnProperty = BindableProperty.Create(nameof(IsSwitchOn), typeof(bool), typeof(SettingsCardControl), defaultBindingMode: BindingMode.TwoWay, defaultValue: false, propertyChanged: IsSwitchOnChanged);

    public bool IsSwitchOn
    {
        get => (bool)GetValue(IsSwitchOnProperty);
        set => SetValue(IsSwitchOnProperty, value);
    }

    /// <summary>
    /// Displayed by SettingValueLabel in the lower area; consumer bindings default to two-way.
    /// </summary>
    public static readonly BindableProperty SettingValueProperty = BindableProperty.Create(nameof(SettingValue), typeof(string), typeof(SettingsCardControl), defaultBindingMode: BindingMode.TwoWay);

    public string SettingValue
    {
        get => (string)GetValue(SettingValueProperty);
        set => SetValue(SettingValueProperty, value);
    }

    /// <summary>
    /// Bound to the tap gesture on the whole lower stack, which covers the value row, the "Off"
    /// label and the switch.
    /// </summary>
    public static readonly BindableProperty SettingValueTappedCommandProperty = BindableProperty.Create(nameof(SettingValueTappedCommand), typeof(ICommand), typeof(SettingsCardControl));

    public ICommand SettingValueTappedCommand
    {
        get => (ICommand)GetValue(SettingValueTappedCommandProperty);
        set => SetValue(SettingValueTappedCommandProperty, value);
    }

    private static void LeftIconSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        _ = bindable as SettingsCardControl;
    }


    private static void DescriptionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        _ = bindable as SettingsCardControl;
    }

    private static void IsSwitchOnChanged(BindableObject bindable, object oldValue, object newValue)
    {
        _ = bindable as SettingsCardControl;
    }

    /// <summary>
    /// The ResourceDictionary indexer throws KeyNotFoundException for a missing key, and several
    /// callers cast the result, so each resource must exist and have the expected type.
    /// </summary>
    private static object GetResource(string key) => Application.Current.Resources[key];

    /// <summary>
    /// Binds to the templated parent, the card this template is applied to; the path string must
    /// match a property name exactly.
    /// </summary>
    private static Binding TemplateBinding(string path, IValueConverter converter = null)
        => new Binding(path, converter: converter, source: RelativeBindingSource.TemplatedParent);

    /// <summary>
    /// Only the tablet idiom takes the second value; phone, desktop and every other idiom take the
    /// first. For example, IdiomSize(60, 80) gives 80 on a tablet and 60 elsewhere.
    /// </summary>
    private static double IdiomSize(double phone, double tablet)
        => DeviceInfo.Idiom == DeviceIdiom.Tablet ? tablet : phone;

    private static View CreateCardTemplate()
    {
        // The scope lets the visual state setters below find their targets by TargetName; without
        // it those names resolve to nothing.
        INameScope nameScope = new NameScope();

        // Registers the element in the scope and, if no StyleId is set yet, gives it the same
        // name, so "CardBorder" also becomes the border's StyleId.
        void RegisterName(string name, object scopedElement)
        {
            nameScope.RegisterName(name, scopedElement);
            if (scopedElement is Element element && element.StyleId is null)
            {
                element.StyleId = name;
            }
        }

        var cardBorder = new Border
        {
            StrokeThickness = 0,
            Padding = new Thickness(16)
        };
        // The scope is attached to the root border, the same element that carries the visual state
        // group, so the setters look names up in this scope.
        NameScope.SetNameScope(cardBorder, nameScope);
        RegisterName("CardBorder", cardBorder);
        cardBorder.SetValue(Border.StrokeShapeProperty, GetResource("CornerRadiusSmShape"));
        cardBorder.SetValue(VisualElement.BackgroundColorProperty, GetResource("BackgroundDefault"));
        cardBorder.SetValue(VisualElement.ShadowProperty, GetResource("ShadowR"));

        // Normal has no setters; returning to it removes the Disabled setters and the values set
        // directly on each element come back.
        var normalState = new VisualState { Name = "Normal" };
        var disabledState = new VisualState { Name = "Disabled" };
        // Each TargetName must match a name passed to RegisterName exactly, including case and
        // spelling such as "AutoAdjustLable"; changing one side alone leaves the setter without a
        // target.
        disabledState.Setters.Add(new Setter { TargetName = "DescriptionLabel", Property = Label.TextColorProperty, Value = GetResource("TextDisabled") });
        disabledState.Setters.Add(new Setter { TargetName = "AutoAdjustBorder", Property = VisualElement.BackgroundColorProperty, Value = GetResource("BackgroundDark") });
        disabledState.Setters.Add(new Setter { TargetName = "SettingValueLabel", Property = Label.TextColorProperty, Value = GetResource("TextLight") });
        disabledState.Setters.Add(new Setter { TargetName = "AutoAdjustLable", Property = Label.TextColorProperty, Value = GetResource("TextDisabled") });
        // The target is a behavior rather than a view, which works only because the tint behaviors
        // are registered in the scope too.
        disabledState.Setters.Add(new Setter { TargetName = "chevronRightTintBehavior", Property = IconTintColorBehavior.TintColorProperty, Value = GetResource("IconsDisabled") });
        disabledState.Setters.Add(new Setter { TargetName = "autoAdjustTintBehavior", Property = IconTintColorBehavior.TintColorProperty, Value = GetResource("IconsDisabled") });

        var commonStates = new VisualStateGroup { Name = "CommonStates" };
        commonStates.States.Add(normalState);
        commonStates.States.Add(disabledState);
        VisualStateManager.GetVisualStateGroups(cardBorder).Add(commonStates);

        // The Auto column fits the icon and the Star column gives all remaining width to the text
        // and settings.
        var cardGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star)),
            ColumnSpacing = 12
        };

        // Anchored to the top so the icon stays level with the heading when the text beside it
        // grows taller; 60 units on phones, 80 on tablets.
        var cardImage = new Image
        {
            VerticalOptions = LayoutOptions.Start,
            WidthRequest = IdiomSize(60, 80),
            HeightRequest = IdiomSize(60, 80)
        };
        RegisterName("CardImage", cardImage);
        cardImage.SetBinding(Image.SourceProperty, TemplateBinding("LeftIconSource"));
        cardGrid.Children.Add(cardImage);

        var contentGrid = new Grid
        {
            RowSpacing = 8,
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto))
        };
        // Column 1 of the card grid; row 0 holds the header stack and row 1 the setting stack.
        Grid.SetColumn(contentGrid, 1);

        var headerStack = new VerticalStackLayout { Spacing = 8 };
        var cardTapGesture = new TapGestureRecognizer();
        cardTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, TemplateBinding("CardTappedCommand"));
        headerStack.GestureRecognizers.Add(cardTapGesture);

        // The heading takes the Star column and stretches, while the badge and chevron columns
        // size to their content.
        var headingGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Auto)),
            ColumnSpacing = IdiomSize(8, 16)
        };

        var headingLabel = new Label();
        RegisterName("HeadingLabel", headingLabel);
        headingLabel.SetBinding(Label.TextProperty, TemplateBinding("Heading"));
        headingLabel.SetValue(Label.FontFamilyProperty, GetResource("SemiboldFont"));
        headingLabel.SetValue(VisualElement.StyleProperty, GetResource("Body1Label"));
        headingLabel.SetValue(Label.TextColorProperty, GetResource("TextDark"));
        headingGrid.Children.Add(headingLabel);

        // Pill-shaped badge in column 1 beside the heading; the Disabled state swaps its
        // background.
        var autoAdjustBorder = new Border { StrokeThickness = 0 };
        RegisterName("AutoAdjustBorder", autoAdjustBorder);
        Grid.SetColumn(autoAdjustBorder, 1);
        autoAdjustBorder.SetValue(Border.StrokeShapeProperty, GetResource("CornerRadiusFullShape"));
        autoAdjustBorder.SetValue(VisualElement.BackgroundColorProperty, GetResource("InformationBackground"));

        var autoAdjustStack = new HorizontalStackLayout
        {
            Spacing = 4,
            Padding = new Thickness((double)GetResource("Spacing2x"), 0, (double)GetResource("Spacing2x"), 0)
        };

        var autoAdjustIcon = new Image { Source = BionicIcon.AutoAdjustSource };
        RegisterName("AutoAdjustIcon", autoAdjustIcon);
        // The icon colour comes from this tint behavior, which the Disabled state recolours by its
        // registered name.
        var autoAdjustTintBehavior = new IconTintColorBehavior();
        RegisterName("autoAdjustTintBehavior", autoAdjustTintBehavior);
        autoAdjustTintBehavior.SetValue(IconTintColorBehavior.TintColorProperty, GetResource("IconsFunctional"));
        autoAdjustIcon.Behaviors.Add(autoAdjustTintBehavior);
        autoAdjustStack.Children.Add(autoAdjustIcon);

        // The badge text is fixed and does not follow any card property.
        var autoAdjustLabel = new Label
        {
            Text = "A",
            VerticalTextAlignment = TextAlignment.Center
        };
        RegisterName("AutoAdjustLable", autoAdjustLabel);
        autoAdjustLabel.SetValue(Label.FontFamilyProperty, GetResource("SemiboldFont"));
        autoAdjustLabel.SetValue(VisualElement.StyleProperty, GetResource("CaptionLabel"));
        autoAdjustStack.Children.Add(autoAdjustLabel);

        autoAdjustBorder.Content = autoAdjustStack;
        headingGrid.Children.Add(autoAdjustBorder);

        // Column 2 of the heading grid; it runs the same CardTappedCommand as the header tap
        // gesture.
        var chevronIcon = new ImageButton { Source = BionicIcon.ChevronRightSource };
        RegisterName("ChevronIcon", chevronIcon);
        Grid.SetColumn(chevronIcon, 2);
        chevronIcon.SetBinding(ImageButton.CommandProperty, TemplateBinding("CardTappedCommand"));
        // Bound explicitly so the button follows the card's IsEnabled and its command cannot run
        // on a disabled card.
        chevronIcon.SetBinding(VisualElement.IsEnabledProperty, TemplateBinding("IsEnabled"));
        var chevronRightTintBehavior = new IconTintColorBehavior();
        RegisterName("chevronRightTintBehavior", chevronRightTintBehavior);
        chevronRightTintBehavior.SetValue(IconTintColorBehavior.TintColorProperty, GetResource("IconsFunctional"));
        chevronIcon.Behaviors.Add(chevronRightTintBehavior);
        headingGrid.Children.Add(chevronIcon);

        headerStack.Children.Add(headingGrid);

        var descriptionLabel = new Label();
        RegisterName("DescriptionLabel", descriptionLabel);
        descriptionLabel.SetBinding(Label.TextProperty, TemplateBinding("Description"));
        descriptionLabel.SetValue(Label.TextColorProperty, GetResource("TextLight"));
        descriptionLabel.SetValue(VisualElement.StyleProperty, GetResource("Body2Label"));
        headerStack.Children.Add(descriptionLabel);

        contentGrid.Children.Add(headerStack);

        var settingStack = new VerticalStackLayout
        {
            Spacing = 8,
            HorizontalOptions = LayoutOptions.Fill
        };
        Grid.SetRow(settingStack, 1);
        // The gesture sits on the whole lower stack, so a tap anywhere in it runs
        // SettingValueTappedCommand.
        var settingValueTapGesture = new TapGestureRecognizer();
        settingValueTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, TemplateBinding("SettingValueTappedCommand"));
        settingStack.GestureRecognizers.Add(settingValueTapGesture);

        var settingValueStack = new HorizontalStackLayout { Spacing = 4 };

        var chevronUpDownIcon = new Image { Source = BionicIcon.ChevronUpDownSource };
        // The up-down icon is shown only while the card is enabled.
        chevronUpDownIcon.SetBinding(VisualElement.IsVisibleProperty, TemplateBinding("IsEnabled"));
        settingValueStack.Children.Add(chevronUpDownIcon);

        // Blue while enabled; the Disabled state swaps it to TextLight.
        var settingValueLabel = new Label { VerticalTextAlignment = TextAlignment.Start };
        RegisterName("SettingValueLabel", settingValueLabel);
        settingValueLabel.SetBinding(Label.TextProperty, TemplateBinding("SettingValue"));
        settingValueLabel.SetValue(Label.FontFamilyProperty, GetResource("SemiboldFont"));
        settingValueLabel.SetValue(VisualElement.StyleProperty, GetResource("Body2Label"));
        settingValueLabel.SetValue(Label.TextColorProperty, GetResource("TextBlue"));
        settingValueStack.Children.Add(settingValueLabel);

        settingStack.Children.Add(settingValueStack);

        var settingValueStateLabel = new Label();
        RegisterName("SettingValueStateLabel", settingValueStateLabel);
        // The label's text comes from the binding that the translation extension provides for the
        // key "Off", not from a fixed string.
        IMarkupExtension<BindingBase> offText = new TranslateExtension { Text = "Off" };
        settingValueStateLabel.SetBinding(Label.TextProperty, offText.ProvideValue(null));
        settingValueStateLabel.SetValue(Label.FontFamilyProperty, GetResource("SemiboldFont"));
        // The inverted converter shows this label only when the card is disabled, the reverse of
        // the up-down icon and the switch, so a disabled card shows "Off" in the switch's place.
        settingValueStateLabel.SetBinding(VisualElement.IsVisibleProperty, TemplateBinding("IsEnabled", (IValueConverter)GetResource("InvertedBoolConverter")));
        settingValueStateLabel.SetValue(Label.TextColorProperty, GetResource("TextLight"));
        settingValueStateLabel.SetValue(VisualElement.StyleProperty, GetResource("Body2Label"));
        settingStack.Children.Add(settingValueStateLabel);

        // The switch's IsOn is bound to IsSwitchOn, and the switch is visible only while the card
        // is enabled.
        var switchControl = new SysaNexSwitchControl { HorizontalOptions = LayoutOptions.Start };
        switchControl.SetBinding(SysaNexSwitchControl.IsOnProperty, TemplateBinding("IsSwitchOn"));
        switchControl.SetBinding(VisualElement.IsVisibleProperty, TemplateBinding("IsEnabled"));
        settingStack.Children.Add(switchControl);

        contentGrid.Children.Add(settingStack);
        cardGrid.Children.Add(contentGrid);

        // The border is the template root, carrying both the name scope and the visual state
        // group.
        cardBorder.Content = cardGrid;
        return cardBorder;
    }
}
