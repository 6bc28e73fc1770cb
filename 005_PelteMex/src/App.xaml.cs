/*
 * Loads the app's XAML, shares one static BionicDesignTokens instance, and returns a new
 * MainWindow for each window requested.
 */
using PelteMex.Resources.Styles;

namespace PelteMex;

public partial class App : Microsoft.Maui.Controls.Application
{
	public static BionicDesignTokens BionicDesignTokens { get; } = new BionicDesignTokens();

	public App()
	{
		InitializeComponent();
	}

	protected override Window CreateWindow(IActivationState? activationState)
	{
		return new MainWindow();
	}
}
