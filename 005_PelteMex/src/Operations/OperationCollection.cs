using PelteMex.Utils;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace PelteMex.Operations;

/// <summary>
/// A titled list of operations; the strings are localization keys, not display text.
/// </summary>
public class OperationCollection
{
    /// <summary>
    /// Runs operations in order; the first failure stops the rest.
    /// </summary>
    public async Task RunAllOperationsAsync(Peripheral peripheral, Action<double, string> onProgressChanged)
    {
        foreach (var operation in Operations)
        {
            await operation.OperateAsync(peripheral, onProgressChanged);
        }
    }

    public List<Operation> Operations { get; set; } = [];

    public string Title { get; set; } = "Title here";
    public string Description { get; set; } = "Describe me";
    /// <summary>
    /// False when Description is already display text (a release's own description).
    /// </summary>
    public bool TranslateDescription { get; set; } = true;
    /// <summary>
    /// Shown under the title, e.g. a release date; TagTitle is a key such as "limited_release".
    /// </summary>
    public string MinorTitle { get; set; }
    public string TagTitle { get; set; }

    public string InProgressMessage { get; set; } = "in_progress";
    public string CompletedTitle { get; set; } = "completed";
    public string CompletedMessage { get; set; } = "operation_completed";

    public string ErrorTitle { get; set; } = "operation_failed";
    public string ErrorMessage { get; set; } = "operation_failed_please_try_again";
}
