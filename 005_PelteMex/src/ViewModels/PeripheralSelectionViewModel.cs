using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Dalreren.Sysanex.Common.Models.Peripherals;
using PelteMex.Brokers.Navigations;
using PelteMex.Operations;
using PelteMex.Services.ConfigurationServices;
using PelteMex.Views.Pages;

namespace PelteMex.ViewModels;

/// <summary>
/// Represents the view model for managing peripheral selection in the application.
/// </summary>
[QueryProperty(
    name: nameof(PeripheralType),
    queryId: "peripheralType")]
public partial class PeripheralSelectionViewModel : ObservableObject
{
    private readonly INavigationBroker navigationBroker;

    /// <summary>
    /// Initializes a new instance of the <see cref="PeripheralSelectionViewModel"/> class.
    /// </summary>
    public PeripheralSelectionViewModel()
    {
        // Services are resolved from the application container because the page creates this view
        // model without constructor injection. This means it can only be constructed after the
        // MAUI app has been built.
        navigationBroker = IPlatformApplication.Current!.Services.GetRequiredService<INavigationBroker>();
        IConfigurationService configurationService = IPlatformApplication.Current!.Services.GetRequiredService<IConfigurationService>();
        Config configuration = configurationService.GetConfiguration();

        Enum.GetValues<PeripheralType>().ToList().ForEach(pt =>
        {
            // Each supported enum value is added at most once. The Any check matters if the enum
            // declares two names with the same underlying value, because GetValues then returns
            // that value twice and it would otherwise be listed twice.
            if (configuration.PeripheralSupported(pt) && !SupportedPeripheralTypes.Any(spt => spt.Type == pt))
            {
                // Items are added to the list directly, not through the generated setter, so no
                // property change is raised. Any view bound to the property before this runs will
                // not see these additions.
                SupportedPeripheralTypes.Add(new BionicPeripheral { Type = pt });
            }
        });
    }

    /// <summary>
    /// Gets or sets the list of supported peripheral types available for selection in the peripheral selection view.
    /// </summary>
    /// <remarks>Use this property to populate or query the collection of peripheral types that the
    /// application supports. This is typically used to display available options to the user or to perform logic based
    /// on supported device configurations. This property is useful for displaying available items or querying to perform logic. </remarks>
    [ObservableProperty]
    public partial List<BionicPeripheral> SupportedPeripheralTypes { get; set; } = new();

    /// <summary>
    /// Gets or sets the selected peripheral type to be used in the current configuration.
    /// </summary>
    /// <remarks>Changing the selected peripheral type may affect the behavior of any dependent commands.
    /// Ensure that the selected value is valid and supported before invoking related commands.</remarks>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SelectPeripheralTypeCommand))]
    public partial BionicPeripheral? SelectedPeripheralType { get; set; }

    /// <summary>
    /// Gets or sets the selected peripheral type to be used in the current context.
    /// </summary>
    [ObservableProperty]
    public partial PeripheralType PeripheralType { get; set; }

    /// <summary>
    /// Asynchronously navigates back to the previous page in the navigation stack.
    /// </summary>
    /// <remarks>This method uses the navigation broker to perform the navigation operation. Ensure that a
    /// previous page exists in the navigation stack before calling this method.</remarks>
    /// <returns>A task that represents the asynchronous navigation operation.</returns>
    [RelayCommand]
    public async Task NavigateBackAsync() => await navigationBroker.NavigateBackAsync();

    /// <summary>
    /// Determines whether the currently selected peripheral type is valid.
    /// </summary>
    /// <returns>true if a peripheral type is selected; otherwise, false.</returns>
    private bool PeripheralTypeIsValid() => SelectedPeripheralType is not null;


    /// <summary>
    /// Asynchronously selects the peripheral type and navigates to the InitialAssistantPage.
    /// </summary>
    /// <remarks>This command uses the current value of SelectedPeripheralType to determine the selected
    /// peripheral. Ensure that SelectedPeripheralType is set before invoking this command. </remarks>
    /// <returns>A task that represents the asynchronous operation.</returns>
    [RelayCommand(CanExecute = nameof(PeripheralTypeIsValid))]
    public async Task SelectPeripheralType()
    {
        // The null-forgiving operator relies on the command's CanExecute guard. Because
        // SelectedPeripheralType raises CanExecuteChanged, the command is disabled whenever
        // nothing is selected.
        PeripheralType peripheralType = SelectedPeripheralType!.Type;

        // The key must match the "peripheralType" query id that the target page's view model
        // reads, as this class does through its QueryProperty attribute. Renaming it on one side
        // only leaves the value unset on the next page.
        IDictionary<string, object?> navigationParameters = new Dictionary<string, object?>
        {
            {"peripheralType", peripheralType }
        };

        await navigationBroker.NavigateToAsync(typeof(InitialAssistantPage), navigationParameters);
    }

    /// <summary>
    /// Asynchronously navigates to the peripheral connection page using the current peripheral type.
    /// </summary>
    /// <remarks>This method uses the navigation broker to perform the navigation operation. Ensure that the
    /// peripheral type is set before calling this method to avoid navigation errors.</remarks>
    /// <returns>A task that represents the asynchronous navigation operation.</returns>
    [RelayCommand]
    public async Task NavigateToPeripheralConnectionPageAsync()
    {
        // PeripheralType stays at the enum's default value unless navigation supplied
        // "peripheralType". Opening this page without that parameter therefore connects to the
        // default type, not to the selected item.
        IDictionary<string, object?> navigationParameters = new Dictionary<string, object?>
        {
            { "peripheralType", PeripheralType }
        };

        await navigationBroker.NavigateToAsync(typeof(PeripheralConnectionPage), navigationParameters);
    }
}
