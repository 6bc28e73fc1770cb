/*
 * MAUI content view that loads its XAML layout and binds it to the supplied
 * IPathSelectionViewModel.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.PathSelectionModel;

public partial class PathSelectionModelViewControl : ContentView
{
    public PathSelectionModelViewControl(IPathSelectionViewModel viewModel)
    {
        InitializeComponent();
        // Set after InitializeComponent so the loaded XAML bindings resolve against this view
        // model.
        BindingContext = viewModel;
    }
}
