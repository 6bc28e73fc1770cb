/*
 * Holds the texts shown at each stage of a peripheral operation, plus the operations to run;
 * Validatable starts true.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using PelteMex.Operations;

namespace PelteMex.Models.Services.Views.Peripherals;

public partial class PeripheralOperationView: ObservableObject
{
    public string Title { get; set; }
    public string SubTitle { get; set; }
    public string Description { get; set; }
    public string InProgressMessage { get; set; }
    public string CompletedTitle { get; set; }
    public string CompletedMessage { get; set; }
    public string ErrorTitle { get; set; }
    public string ErrorMessage { get; set; }
    public OperationCollection OperationCollection { get; set; }

    /// <summary>
    /// The toolkit's source generator makes a notifying Disabled property from this field; the
    /// other properties raise no change events.
    /// </summary>
    [ObservableProperty]
    public bool disabled;

    public bool Validatable { get; set; } = true;
}
