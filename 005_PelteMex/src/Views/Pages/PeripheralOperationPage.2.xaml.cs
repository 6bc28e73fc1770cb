/*
 * Builds the page in code: the progress section shows while IsOperating is true, and the firmware,
 * operations and result sections show while it is false.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using PelteMex.ViewModels;
using Syncfusion.Maui.Toolkit.Popup;

namespace PelteMex.Views.Pages;

public partial class PeripheralOperationPage : ContentPage
{
    public PeripheralOperationPage()
    {
        InitializeComponent();
        // If the service lookup returns null, the bindings have no source to read from.
        BindingContext = IPlatformApplication.Current?.Services.GetService<PeripheralOperationViewModel>();
    }

    private void InitializeComponent()
    {
        var invertedBool = new InvertedBoolConverter();
        var hasText = new IsStringNotNullOrEmptyConverter();

        var appearingBehavior = new EventToCommandBehavior { EventName = nameof(Appearing) };
        appearingBehavior.SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: this));
        appearingBehavior.SetBinding(EventToCommandBehavior.CommandProperty, nameof(PeripheralOperationViewModel.FetchLatestFirmwareCommand));
        Behaviors.Add(appearingBehavior);

        var releaseCodePopup = new SfPopup
        {
            HeaderTitle = "Firmware release",
            ShowFooter = false,
            ContentTemplate = new DataTemplate(() =>
            {
                var releaseCodeEntry = new Entry { Placeholder = "Release code" };
                releaseCodeEntry.SetBinding(Entry.TextProperty, new Binding(nameof(PeripheralOperationViewModel.FirmwareReleaseCode), BindingMode.TwoWay));

                var releaseCodeErrorLabel = new Label { TextColor = Colors.Red };
                releaseCodeErrorLabel.SetBinding(Label.TextProperty, nameof(PeripheralOperationViewModel.FirmwareReleaseCodeInputErrorMessage));

                var fetchReleaseButton = new Button { Text = "Fetch" };
                fetchReleaseButton.SetBinding(Button.CommandProperty, nameof(PeripheralOperationViewModel.FetchFirmwareReleaseCommand));

                return new VerticalStackLayout
                {
                    Spacing = 10,
                    Padding = 10,
                    Children = { releaseCodeEntry, releaseCodeErrorLabel, fetchReleaseButton }
                };
            })
        };
        releaseCodePopup.SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: this));
        releaseCodePopup.SetBinding(SfPopup.IsOpenProperty, new Binding(nameof(PeripheralOperationViewModel.FirmwareReleaseCodePopupIsOpen), BindingMode.TwoWay));

        var peripheralView = new PelteMex.Views.Controls.Peripherals.PeripheralInfoControl();
        peripheralView.SetBinding(PelteMex.Views.Controls.Peripherals.PeripheralInfoControl.PeripheralViewProperty, nameof(PeripheralOperationViewModel.DiscoveredPeripheralView));

        var fetchingIndicator = new ActivityIndicator();
        fetchingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(PeripheralOperationViewModel.IsFetchingLatestFirmware));

        var fetchErrorLabel = new Label { TextColor = Colors.Red };
        fetchErrorLabel.SetBinding(Label.TextProperty, nameof(PeripheralOperationViewModel.ErrorMessage));
        fetchErrorLabel.SetBinding(IsVisibleProperty, new Binding(nameof(PeripheralOperationViewModel.ErrorMessage), converter: hasText));

        var retryFetchButton = new Button { Text = "Try again" };
        retryFetchButton.SetBinding(Button.CommandProperty, nameof(PeripheralOperationViewModel.FetchLatestFirmwareCommand));
        retryFetchButton.SetBinding(IsVisibleProperty, new Binding(nameof(PeripheralOperationViewModel.ErrorMessage), converter: hasText));
        retryFetchButton.SetBinding(IsEnabledProperty, new Binding(nameof(PeripheralOperationViewModel.IsFetchingLatestFirmware), converter: invertedBool));

        var firmwareSection = new VerticalStackLayout
        {
            Spacing = 10,
            Children = { peripheralView, fetchingIndicator, fetchErrorLabel, retryFetchButton }
        };
        firmwareSection.SetBinding(IsVisibleProperty, new Binding(nameof(PeripheralOperationViewModel.IsOperating), converter: invertedBool));

        var unsupportedFirmwarePopup = new SfPopup
        {
            HeaderTitle = "Firmware not supported",
            Message = "The firmware version of this device is not supported."
        };
        unsupportedFirmwarePopup.SetBinding(SfPopup.IsOpenProperty, new Binding(nameof(PeripheralOperationViewModel.FirmwareVersionNotSupported), BindingMode.TwoWay));

        var batteryTooLowPopup = new SfPopup
        {
            HeaderTitle = "Battery too low",
            Message = "Charge the device before starting the operation."
        };
        batteryTooLowPopup.SetBinding(SfPopup.IsOpenProperty, new Binding(nameof(PeripheralOperationViewModel.BatteryTooLow), BindingMode.TwoWay));

        var operationsList = new CollectionView
        {
            SelectionMode = SelectionMode.Single,
            ItemTemplate = new DataTemplate(() =>
            {
                var operationLabel = new Label { Padding = 8 };
                operationLabel.SetBinding(Label.TextProperty, ".");
                return operationLabel;
            })
        };
        operationsList.SetBinding(ItemsView.ItemsSourceProperty, nameof(PeripheralOperationViewModel.PeripheralOperations));
        operationsList.SetBinding(SelectableItemsView.SelectedItemProperty, new Binding(nameof(PeripheralOperationViewModel.SelectedPeripheralOperation), BindingMode.TwoWay));
        operationsList.SetBinding(IsEnabledProperty, new Binding(nameof(PeripheralOperationViewModel.IsOperating), converter: invertedBool));

        var startButton = new Button { Text = "Start" };
        startButton.SetBinding(Button.CommandProperty, nameof(PeripheralOperationViewModel.StartOperationCommand));

        var operationsSection = new VerticalStackLayout
        {
            Spacing = 10,
            Children = { operationsList, startButton }
        };
        operationsSection.SetBinding(IsVisibleProperty, new Binding(nameof(PeripheralOperationViewModel.IsOperating), converter: invertedBool));

        var progressBar = new ProgressBar();
        progressBar.SetBinding(ProgressBar.ProgressProperty, nameof(PeripheralOperationViewModel.OperationProgress));

        var inProgressLabel = new Label();
        inProgressLabel.SetBinding(Label.TextProperty, nameof(PeripheralOperationViewModel.InProgressMessage));

        var progressSection = new VerticalStackLayout
        {
            Spacing = 10,
            Children = { progressBar, inProgressLabel }
        };
        progressSection.SetBinding(IsVisibleProperty, nameof(PeripheralOperationViewModel.IsOperating));

        var completedTitleLabel = new Label { FontAttributes = FontAttributes.Bold };
        completedTitleLabel.SetBinding(Label.TextProperty, nameof(PeripheralOperationViewModel.CompletedTitle));

        var completedMessageLabel = new Label();
        completedMessageLabel.SetBinding(Label.TextProperty, nameof(PeripheralOperationViewModel.CompletedMessage));

        var errorTitleLabel = new Label { FontAttributes = FontAttributes.Bold, TextColor = Colors.Red };
        errorTitleLabel.SetBinding(Label.TextProperty, nameof(PeripheralOperationViewModel.ErrorTitle));

        var errorMessageLabel = new Label { TextColor = Colors.Red };
        errorMessageLabel.SetBinding(Label.TextProperty, nameof(PeripheralOperationViewModel.ErrorMessage));

        var resultSection = new VerticalStackLayout
        {
            Spacing = 10,
            Children = { completedTitleLabel, completedMessageLabel, errorTitleLabel, errorMessageLabel }
        };
        resultSection.SetBinding(IsVisibleProperty, new Binding(nameof(PeripheralOperationViewModel.IsOperating), converter: invertedBool));

        var retryOperationButton = new Button { Text = "Retry" };
        retryOperationButton.SetBinding(IsVisibleProperty, nameof(PeripheralOperationViewModel.OperationFailed));
        retryOperationButton.SetBinding(Button.CommandProperty, nameof(PeripheralOperationViewModel.RetryOperationCommand));

        var cancelButton = new Button { Text = "Cancel" };
        cancelButton.SetBinding(Button.CommandProperty, nameof(PeripheralOperationViewModel.CancelOperationCommand));

        var backButton = new Button { Text = "Back" };
        backButton.SetBinding(Button.CommandProperty, nameof(PeripheralOperationViewModel.NavigateBackCommand));

        var validationButton = new Button { Text = "Validate" };
        validationButton.SetBinding(Button.CommandProperty, nameof(PeripheralOperationViewModel.NavigateToPeripheralValidationPageCommand));

        var buttonRow = new HorizontalStackLayout
        {
            Spacing = 10,
            Children = { retryOperationButton, cancelButton, backButton, validationButton }
        };

        Content = new Grid
        {
            Children =
            {
                new ScrollView
                {
                    Content = new VerticalStackLayout
                    {
                        Spacing = 20,
                        Padding = 20,
                        Children = { firmwareSection, operationsSection, progressSection, resultSection, buttonRow }
                    }
                },
                releaseCodePopup,
                unsupportedFirmwarePopup,
                batteryTooLowPopup
            }
        };
    }
}
