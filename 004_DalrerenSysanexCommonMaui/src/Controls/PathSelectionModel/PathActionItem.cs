using System.Windows.Input;

namespace Dalreren.Sysanex.Common.Maui.Controls.PathSelectionModel;

/// <summary>
/// One choice in the path selection dialog. Description and ActionText are translation keys. An
/// item with an ActionImage shows as a button with that image, one without as a link.
/// </summary>
public class PathActionItem
{
    public string? Description { get; init; }

    public string ActionText { get; init; } = string.Empty;

    public ImageSource? ActionImage { get; init; }

    public ICommand? Command { get; init; }
}
