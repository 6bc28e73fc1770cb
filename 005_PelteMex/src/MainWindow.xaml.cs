/*
 * Builds the main window from its XAML, sets a 400 by 400 minimum size, and gives the title bar a
 * versioned title.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace PelteMex;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        this.InitializeComponent();
        MinimumWidth= 400;
        MinimumHeight = 400;
        // Only the major and minor parts are shown, so version 2.5.1 gives "v2.5".
        titleBar.Title = $"Bionic Connect v{AppInfo.Current.Version.Major}.{AppInfo.Current.Version.Minor}";
    }
}
