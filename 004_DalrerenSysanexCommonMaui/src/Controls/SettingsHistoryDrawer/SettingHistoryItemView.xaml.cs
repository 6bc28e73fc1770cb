/*
 * Code-behind for a XAML content view whose constructor only builds the layout defined in markup.
 */
using System.Threading.Tasks.Sources;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Dalreren.Sysanex.Common.Maui.Utils;

namespace Dalreren.Sysanex.Common.Maui.Controls.SettingsHistoryDrawer;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SettingHistoryEntryView : ContentView {

    public SettingHistoryEntryView() {
        // The class attribute makes this markup compile at build time.
        InitializeComponent();
    }
}
