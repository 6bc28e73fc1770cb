/*
 * View model contract for path selection, made of read-only action items and a cancel command.
 */
using System.Windows.Input;

namespace Dalreren.Sysanex.Common.Maui.Controls.PathSelectionModel
{
    public interface IPathSelectionViewModel
    {
        IReadOnlyList<PathActionItem> Items { get; }

        ICommand CancelCommand { get; }
    }
}
