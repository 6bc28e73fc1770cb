/*
 * Renders a card whose layout is driven by bindable properties. Setting IsCardContentVisible swaps
 * the control template between two templates taken from the card's own Resources. Each time a
 * template is applied, OnApplyTemplate finds the border and the two title labels by name and
 * re-runs the orientation logic. A CardType change re-runs that logic too, sizing the border to
 * full or half page width and choosing which title label is visible. Until a template has been
 * applied, the template parts are null, so any orientation update is skipped.
 */
using System.Windows.Input;
using Microsoft.Maui.Devices;
using Dalreren.Sysanex.Common.Maui.Utils;

namespace Dalreren.Sysanex.Common.Maui.Controls.Cards;

public partial class BionicDeviceActionCard : TemplatedView
{
    public BionicDeviceActionCardType CardType
    {
        get => (BionicDeviceActionCardType)GetValue(CardTypeProperty);
        set => SetValue(CardTypeProperty, value);
    }

    public static readonly BindableProperty CardTypeProperty =
        BindableProperty.Create(
            nameof(CardType),
            typeof(BionicDeviceActionCardType),
            typeof(BionicDeviceActionCard),
            defaultValue: BionicDeviceActionCardType.Horizontal);

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(
            nameof(Title),
            typeof(string),
            typeof(BionicDeviceActionCard),
            default);


    public ImageSource TitleIcon
    {
        get => (ImageSource)GetValue(TitleIconProperty);
        set => SetValue(TitleIconProperty, value);
    }

    public static readonly BindableProperty TitleIconProperty =
        BindableProperty.Create(
            nameof(TitleIcon),
            typeof(ImageSource),
            typeof(BionicDeviceActionCard),
            null);

    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public static readonly BindableProperty DescriptionProperty =
        BindableProperty.Create(
            nameof(Description),
            typeof(string),
            typeof(BionicDeviceActionCard),
            default);


    public bool IsCardContentVisible
    {
        get => (bool)GetValue(IsCardContentVisibleProperty);
        set => SetValue(IsCardContentVisibleProperty, value);
    }

    /// <summary>
    /// Changing this value replaces ControlTemplate, which causes the template to be applied again
    /// and the named parts to be looked up afresh.
    /// </summary>
    public static readonly BindableProperty IsCardContentVisibleProperty =
        BindableProperty.Create(
            nameof(IsCardContentVisible),
            typeof(bool),
            typeof(BionicDeviceActionCard),
            null,
            propertyChanged: IsDeviceActionCardChanged);


    public ICommand CardTappedCommand
    {
        get => (ICommand)GetValue(CardTappedCommandProperty);
        set => SetValue(CardTappedCommandProperty, value);
    }

    public static readonly BindableProperty CardTappedCommandProperty =
        BindableProperty.Create(
            nameof(CardTappedCommand),
            typeof(ICommand),
            typeof(BionicDeviceActionCard),
            default);

    public View CardBottomView
    {
        get => (View)GetValue(CardBottomViewProperty);
        set => SetValue(CardBottomViewProperty, value);
    }

    public static readonly BindableProperty CardBottomViewProperty =
        BindableProperty.Create(
            nameof(CardBottomView),
            typeof(View),
            typeof(BionicDeviceActionCard),
            default);

    /// <summary>
    /// Names the template elements must carry for GetTemplateChild to find them. A missing element,
    /// or one of another type, leaves the matching field null because of the "as" cast.
    /// </summary>
    public const string BorderContainer = nameof(BorderContainer);
    public const string MobileTitle = nameof(MobileTitle);
    public const string TabletTitle = nameof(TabletTitle);


    /// <summary>
    /// Template parts cached by OnApplyTemplate. All three must be non-null before
    /// UpdateCardOrientation does anything.
    /// </summary>
    private Border? cardContainer;
    private Label? mobileTitle;
    private Label? tabletTitle;

    public BionicDeviceActionCard()
    {
        this.InitializeComponent();
    }


    protected override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        cardContainer = GetTemplateChild(BorderContainer) as Border;
        mobileTitle = GetTemplateChild(MobileTitle) as Label;
        tabletTitle = GetTemplateChild(TabletTitle) as Label;
        // Applies the current CardType right away, since CardType changes made before the template
        // existed were skipped.
        UpdateCardOrientation();
    }


    protected override void OnPropertyChanged(string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        // Only CardType changes re-run the layout here. IsCardContentVisible is handled by its own
        // property-changed callback.
        if (propertyName == nameof(CardType))
        {
            UpdateCardOrientation();
        }
    }


    private void UpdateCardOrientation()
    {
        // Exits early before a template is applied, or when the template lacks any one of the
        // three named elements.
        if (cardContainer == null ||
           mobileTitle == null ||
           tabletTitle == null)
        { return; }

        // Horizontal uses the full page width and always shows the tablet title. Otherwise the
        // width is halved, so a PageWidth of 400 gives 200. Phones then show the mobile title and
        // every other idiom shows the tablet title.
        if (CardType == BionicDeviceActionCardType.Horizontal)
        {
            cardContainer.WidthRequest = BionicAppUtils.PageWidth;
            mobileTitle.IsVisible = false;
            tabletTitle.IsVisible = true;
        }
        else
        {
            cardContainer.WidthRequest = BionicAppUtils.PageWidth / 2;

            var isMobile = DeviceInfo.Idiom == DeviceIdiom.Phone;
            mobileTitle.IsVisible = isMobile;
            tabletTitle.IsVisible = !isMobile;
        }
    }


    static void IsDeviceActionCardChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is BionicDeviceActionCard card)
        {
            // True selects the details template and false the header template. Both keys must
            // exist in the card's own Resources for the lookup to succeed.
            card.ControlTemplate = (bool)newValue ?
                (ControlTemplate)card.Resources["DeviceActionCardDetailsTemplate"] :
                (ControlTemplate)card.Resources["DeviceActionCardHeaderTemplate"];
        }
    }
}
