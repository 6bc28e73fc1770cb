/*
 * Builds the page's whole visual tree in code and binds each control by name to properties and
 * commands on the inherited BindingContext. Loading the page runs FetchLatestFirmwareCommand.
 * While IsFetchingLatestFirmware is true, row 1 shows the fetch spinner, or the error with a retry
 * button; otherwise it shows the operation list, warnings, start button and status. The
 * access-code button opens a popup whose input and open state bind two-way.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls.Xaml;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Maui.Extensions.Localizations;
using PelteMex.Views.BaseControls.Banners;
using PelteMex.Views.BaseControls.Loadings;
using PelteMex.Views.BaseControls.Steps;
using PelteMex.Views.Controls.Errors;
using PelteMex.Views.Controls.Loadings;
using PelteMex.Views.Controls.Marginals;
using PelteMex.Views.Controls.Peripherals;
using PelteMex.Views.Controls.Popups;

namespace PelteMex.Views.Pages;

public partial class PeripheralOperationPage : ContentPage
{
    /// <summary>
    /// Created in InitializeComponent, so that method must run before ShowCodeInputPopup.
    /// </summary>
    private InputPopupControl codeInputPopup;
    private static ILoggingBroker<PeripheralOperationPage> Logger => IPlatformApplication.Current!.Services.GetRequiredService<ILoggingBroker<PeripheralOperationPage>>();

    public async void ShowCodeInputPopup(object sender, EventArgs args)
    {
        try
        {
            codeInputPopup.Open();
        }
        catch (Exception ex)
        {
            // Errors are logged here rather than propagated out of the async void event handler.
            Logger.LogError(ex);
        }
    }

    private void InitializeComponent()
    {
        var invertedBoolConverter = new InvertedBoolConverter();
        var isStringNullOrEmptyConverter = new IsStringNullOrEmptyConverter();
        var isStringNotNullOrEmptyConverter = new IsStringNotNullOrEmptyConverter();
        Resources.Add("InvertedBoolConverter", invertedBoolConverter);
        Resources.Add("IsStringNullOrEmptyConverter", isStringNullOrEmptyConverter);
        Resources.Add("IsStringNotNullOrEmptyConverter", isStringNotNullOrEmptyConverter);

        SetValue(Shell.BackgroundColorProperty, FindResource("Primary"));

        var loadedBehavior = new EventToCommandBehavior { EventName = "Loaded" };
        loadedBehavior.SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), BindingMode.OneTime, source: this));
        loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("FetchLatestFirmwareCommand", BindingMode.OneTime));
        Behaviors.Add(loadedBehavior);

        var titleLabel = new Label
        {
            LineBreakMode = LineBreakMode.TailTruncation,
            VerticalTextAlignment = TextAlignment.Center,
            Margin = new OnIdiom<Thickness>
            {
                Default = new Thickness(0),
                Tablet = new Thickness(8, 0),
                Desktop = new Thickness(16, 0)
            },
            AutomationId = "PageTitle"
        };
        titleLabel.SetBinding(Label.TextProperty, TranslateBinding(
            "PeripheralType",
            "device_update_assistant",
            FindResource("DeviceTypeValueToArrayItem") as IValueConverter,
            FindResource("DeviceTypeNames")));
        titleLabel.SetValue(Label.TextColorProperty, FindResource("White"));
        titleLabel.SetValue(Label.FontFamilyProperty, FindResource("SemiboldFont"));
        titleLabel.SetValue(StyleProperty, FindResource("Subtitle2"));
        Shell.SetTitleView(this, titleLabel);

        Shell.SetBackButtonBehavior(this, new BackButtonBehavior { IsVisible = false, IsEnabled = false });

        var rootGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto))
        };
        rootGrid.SetValue(BackgroundProperty, FindResource("Gray200"));

        codeInputPopup = new InputPopupControl { StyleId = "codeInputPopup" };
        codeInputPopup.SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), BindingMode.OneTime, source: this));
        codeInputPopup.SetBinding(InputPopupControl.TitleProperty, Translate("enter_access_code"));
        codeInputPopup.SetBinding(InputPopupControl.DescriptionProperty, Translate("have_an_access_code"));
        codeInputPopup.SetBinding(InputPopupControl.PlaceHolderLabelTextProperty, Translate("access_code"));
        codeInputPopup.SetBinding(InputPopupControl.InputTextProperty, new Binding("FirmwareReleaseCode", BindingMode.TwoWay));
        codeInputPopup.SetBinding(InputPopupControl.InputValidationTextProperty, new Binding("FirmwareReleaseCodeInputErrorMessage", BindingMode.OneWay));
        codeInputPopup.SetBinding(InputPopupControl.IsOpenProperty, new Binding("FirmwareReleaseCodePopupIsOpen", BindingMode.TwoWay));
        codeInputPopup.SetBinding(InputPopupControl.SubmitCommandProperty, new Binding("FetchFirmwareReleaseCommand"));
        rootGrid.Children.Add(codeInputPopup);

        var headerLayout = new VerticalStackLayout();
        headerLayout.SetValue(BackgroundProperty, FindResource("White"));

        var stepLayout = new VerticalStackLayout
        {
            Spacing = 16,
            Padding = new OnIdiom<Thickness>
            {
                Default = new Thickness(0, 16),
                Tablet = new Thickness(32, 24),
                Desktop = new Thickness(48, 20)
            }
        };

        var stepControl = new StepControl
        {
            HorizontalOptions = LayoutOptions.Center,
            Margin = new Thickness(0, 0, 0, 16)
        };
        stepControl.SetValue(StepControl.NumberOfStepsProperty, 3);
        stepControl.SetValue(StepControl.CurrentStepNumberProperty, 2);
        stepLayout.Children.Add(stepControl);

        var instructionLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
        instructionLabel.SetBinding(Label.TextProperty, Translate("select_operation_to_run_on_your_device"));
        instructionLabel.SetValue(StyleProperty, FindResource("Subtitle1"));
        stepLayout.Children.Add(instructionLabel);
        headerLayout.Children.Add(stepLayout);

        var peripheralInfoLayout = new VerticalStackLayout { Padding = new Thickness(0, 24) };
        peripheralInfoLayout.SetValue(BackgroundProperty, FindResource("Gray200"));

        var peripheralInfo = new PeripheralInfoControl { Margin = new Thickness(28, 0) };
        peripheralInfo.SetBinding(PeripheralInfoControl.PeripheralViewProperty, new Binding("DiscoveredPeripheralView", BindingMode.OneWay));
        peripheralInfoLayout.Children.Add(peripheralInfo);
        headerLayout.Children.Add(peripheralInfoLayout);
        rootGrid.Children.Add(headerLayout);

        var fetchingGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star))
        };
        Grid.SetRow(fetchingGrid, 1);
        fetchingGrid.SetValue(BackgroundProperty, FindResource("White"));
        fetchingGrid.SetBinding(IsVisibleProperty, new Binding("IsFetchingLatestFirmware", BindingMode.OneWay));

        var loadingIndicator = new LoadingIndicatorControl();
        loadingIndicator.SetBinding(LoadingIndicatorControl.TextProperty, Translate("fetching_latest_firmware"));
        loadingIndicator.SetBinding(LoadingIndicatorControl.IsLoadingProperty, new Binding("ErrorMessage", BindingMode.OneWay, isStringNullOrEmptyConverter));
        fetchingGrid.Children.Add(loadingIndicator);

        var fetchErrorLayout = new VerticalStackLayout
        {
            Spacing = 8,
            VerticalOptions = LayoutOptions.Center
        };

        var errorControl = new ErrorControl { Margin = new Thickness(0, 0, 0, 28) };
        errorControl.SetBinding(ErrorControl.ErrorMessageProperty, new Binding("ErrorMessage", BindingMode.OneWay));
        fetchErrorLayout.Children.Add(errorControl);

        var retryButton = new Button
        {
            StyleClass = new List<string> { "IconLeft" },
            HorizontalOptions = LayoutOptions.Center
        };
        retryButton.SetValue(StyleProperty, FindResource("SecondaryButtonSmall"));
        retryButton.SetValue(Button.ImageSourceProperty, FindResource("RefreshIcon"));
        retryButton.SetBinding(Button.TextProperty, Translate("retry"));
        retryButton.SetBinding(Button.CommandProperty, new Binding("FetchLatestFirmwareCommand"));
        retryButton.SetBinding(IsVisibleProperty, new Binding("ErrorMessage", BindingMode.OneWay, isStringNotNullOrEmptyConverter));
        fetchErrorLayout.Children.Add(retryButton);
        fetchingGrid.Children.Add(fetchErrorLayout);
        rootGrid.Children.Add(fetchingGrid);

        var operationGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)),
            Padding = new OnIdiom<Thickness>
            {
                Default = new Thickness(0),
                Tablet = new Thickness(32, 0),
                Desktop = new Thickness(48, 0, 48, 12)
            }
        };
        Grid.SetRow(operationGrid, 1);
        operationGrid.SetBinding(IsVisibleProperty, new Binding("IsFetchingLatestFirmware", BindingMode.OneWay, invertedBoolConverter));
        operationGrid.SetValue(BackgroundProperty, FindResource("White"));

        var operationLayout = new VerticalStackLayout { Padding = new Thickness(0, 16, 0, 0) };

        var accessCodeButton = new Button { HorizontalOptions = LayoutOptions.End };
        accessCodeButton.SetBinding(Button.TextProperty, Translate("i_have_an_access_code"));
        accessCodeButton.SetValue(StyleProperty, FindResource("TextButtonSmall"));
        accessCodeButton.Clicked += ShowCodeInputPopup;
        accessCodeButton.SetBinding(IsVisibleProperty, new Binding("IsOperating", BindingMode.OneWay, invertedBoolConverter));
        operationLayout.Children.Add(accessCodeButton);

        var unsupportedFirmwareBanner = new WarningBannerControl();
        unsupportedFirmwareBanner.SetBinding(IsVisibleProperty, new Binding("FirmwareVersionNotSupported"));
        unsupportedFirmwareBanner.SetValue(TemplatedView.PaddingProperty, new Thickness(0, 16, 0, 0));
        unsupportedFirmwareBanner.SetValue(WarningBannerControl.IconProperty, FindResource("InfoIcon"));
        unsupportedFirmwareBanner.SetBinding(WarningBannerControl.TitleProperty, Translate("firmware_update_unavailable"));
        unsupportedFirmwareBanner.SetBinding(WarningBannerControl.MessageProperty, TranslateBinding("MinimumSupportedFirmwareVersion", "firmware_update_unavailable_description"));
        operationLayout.Children.Add(unsupportedFirmwareBanner);

        var lowBatteryBanner = new WarningBannerControl();
        lowBatteryBanner.SetBinding(IsVisibleProperty, new Binding("BatteryTooLow"));
        lowBatteryBanner.SetValue(TemplatedView.PaddingProperty, new Thickness(0, 16, 0, 0));
        lowBatteryBanner.SetValue(WarningBannerControl.IconProperty, FindResource("LowBatteryIcon"));
        lowBatteryBanner.SetBinding(WarningBannerControl.TitleProperty, Translate("battery_too_low"));
        lowBatteryBanner.SetBinding(WarningBannerControl.MessageProperty, TranslateBinding("MinimumBatteryLevel", "battery_minimum_needed_for_update"));
        operationLayout.Children.Add(lowBatteryBanner);

        var usageRestrictionBanner = new WarningBannerControl();
        usageRestrictionBanner.SetBinding(IsVisibleProperty, new Binding("IsOperating", BindingMode.OneWay, invertedBoolConverter));
        usageRestrictionBanner.SetValue(TemplatedView.PaddingProperty, new Thickness(0, 16, 0, 0));
        usageRestrictionBanner.SetValue(WarningBannerControl.BorderBackgroundColorProperty, FindResource("WarningDarkBackground"));
        usageRestrictionBanner.SetValue(WarningBannerControl.IconProperty, FindResource("WarningIcon"));
        usageRestrictionBanner.SetBinding(WarningBannerControl.TitleProperty, Translate("device_usage_restriction_warning_title"));
        usageRestrictionBanner.SetBinding(WarningBannerControl.MessageProperty, Translate("device_usage_restriction_warning_description"));
        usageRestrictionBanner.SetValue(WarningBannerControl.MessageTextTypeProperty, TextType.Html);
        operationLayout.Children.Add(usageRestrictionBanner);

        var operationList = new PeripheralOperationListControl();
        operationList.SetBinding(PeripheralOperationListControl.PeripheralOperationsProperty, new Binding("PeripheralOperations", BindingMode.OneWay));
        operationList.SetBinding(PeripheralOperationListControl.SelectedPeripheralOperationProperty, new Binding("SelectedPeripheralOperation", BindingMode.TwoWay));
        operationList.SetBinding(IsVisibleProperty, new Binding("IsOperating", BindingMode.OneWay, invertedBoolConverter));
        operationLayout.Children.Add(operationList);
        operationGrid.Children.Add(operationLayout);

        var startButton = new Button();
        Grid.SetRow(startButton, 1);
        startButton.SetValue(StyleProperty, FindResource("PrimaryButton"));
        startButton.SetBinding(Button.TextProperty, Translate("Start"));
        startButton.SetBinding(Button.CommandProperty, new Binding("StartOperationCommand"));
        startButton.SetBinding(IsVisibleProperty, new Binding("IsOperating", BindingMode.OneWay, invertedBoolConverter));
        operationGrid.Children.Add(startButton);

        var operationStatus = new OperationStatusControl { VerticalOptions = LayoutOptions.Center };
        operationStatus.SetBinding(OperationStatusControl.OperationProgressProperty, new Binding("OperationProgress", BindingMode.OneWay));
        operationStatus.SetBinding(OperationStatusControl.InProgressMessageProperty, new Binding("InProgressMessage", BindingMode.OneWay));
        operationStatus.SetBinding(OperationStatusControl.CompletedTitleProperty, new Binding("CompletedTitle", BindingMode.OneWay));
        operationStatus.SetBinding(OperationStatusControl.CompletedMessageProperty, new Binding("CompletedMessage", BindingMode.OneWay));
        operationStatus.SetBinding(OperationStatusControl.ErrorTitleProperty, new Binding("ErrorTitle", BindingMode.OneWay));
        operationStatus.SetBinding(OperationStatusControl.ErrorMessageProperty, new Binding("ErrorMessage", BindingMode.OneWay));
        operationStatus.SetBinding(IsVisibleProperty, new Binding("IsOperating", BindingMode.OneWay));
        operationStatus.SetBinding(OperationStatusControl.ShowErrorProperty, new Binding("OperationFailed", BindingMode.OneWay));
        operationStatus.SetBinding(OperationStatusControl.RetryCommandProperty, new Binding("RetryOperationCommand"));
        operationStatus.SetBinding(OperationStatusControl.CancelCommandProperty, new Binding("CancelOperationCommand"));
        operationGrid.Children.Add(operationStatus);
        rootGrid.Children.Add(operationGrid);

        var navigationFooter = new NavigationFooterControl { VerticalOptions = LayoutOptions.End };
        Grid.SetRow(navigationFooter, 2);
        navigationFooter.SetBinding(NavigationFooterControl.NextButtonTextProperty, Translate("next"));
        navigationFooter.SetBinding(NavigationFooterControl.BackCommandProperty, new Binding("NavigateBackCommand"));
        navigationFooter.SetBinding(NavigationFooterControl.NextCommandProperty, new Binding("NavigateToPeripheralValidationPageCommand"));
        rootGrid.Children.Add(navigationFooter);

        Content = new ScrollView { Content = rootGrid };
    }

    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        // Falls back to application-wide resources; a key found in neither yields null.
        Application.Current?.Resources.TryGetValue(key, out value);
        return value;
    }

    private static BindingBase Translate(string text)
    {
        var extension = new TranslateExtension { Text = text };
        return ((IMarkupExtension<BindingBase>)extension).ProvideValue(null!);
    }

    private static BindingBase TranslateBinding(string path, string translateFormat, IValueConverter? converter = null, object? converterParameter = null)
    {
        var extension = new TranslateBindingExtension
        {
            Path = path,
            TranslateFormat = translateFormat,
            Mode = BindingMode.OneWay,
            Converter = converter,
            ConverterParameter = converterParameter
        };
        return ((IMarkupExtension<BindingBase>)extension).ProvideValue(null!);
    }
}
