namespace PelteMex;


[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MainWindow : Window
{
    /// <summary>
    /// Window shell; title bar colours and AppShell page come from the XAML.
    /// </summary>
    public MainWindow() 
    {
        // Must run first so the XAML-defined TitleBar and Page exist.
        InitializeComponent();

        // minmum size of the main window
        MinimumWidth = 400;
        MinimumHeight = 400;
    }
}
