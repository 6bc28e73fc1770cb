/*
 * View model describing one peripheral operation for the UI: its display texts, the operation
 * collection to run, and whether it is currently disabled. Only Disabled raises change
 * notifications; the other properties are plain and are not observed by bindings after they are
 * first set.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Dalreren.Sysanex.Common.Models.Peripherals;
using PelteMex.Operations;

namespace PelteMex.Models.Services.Views.Peripherals;

public partial class PeripheralOperationView : ObservableObject
{
    public string Title { get; set; }
    public string SubTitle { get; set; }
    public string MinorTitle { get; set; }
    public string Description { get; set; }
    public string InProgressMessage { get; set; }
    public string CompletedTitle { get; set; }
    public string CompletedMessage { get; set; }
    public string TagTitle { get; set; }
    public string ErrorTitle { get; set; }
    public string ErrorMessage { get; set; }
    public OperationCollection OperationCollection { get; set; }
    public bool Validatable { get; set; } = true;
    /// <summary>
    /// The toolkit source generator turns this field into an observable Disabled property, so the
    /// UI refreshes when it changes.
    /// </summary>
    [ObservableProperty]
    public bool disabled;
}
