/*
 * Builds the shell and registers routes for six pages through the navigation broker from the
 * service container. Once the shell gets a parent, it navigates to the language selection page on
 * the first launch ever, and to the startup page otherwise.
 */
using PelteMex.Brokers.Navigations;
using PelteMex.Views.Pages;

namespace PelteMex;

public partial class AppShell : Shell
{

	public AppShell()
	{
		InitializeComponent();

		var navigationBroker = IPlatformApplication.Current!.Services.GetRequiredService<INavigationBroker>();
		navigationBroker.RegisterRoute(typeof(ChangeLanguagePage));
		navigationBroker.RegisterRoute(typeof(InitialAssistantPage));
		navigationBroker.RegisterRoute(typeof(PeripheralConnectionPage));
		navigationBroker.RegisterRoute(typeof(PeripheralOperationPage));
		navigationBroker.RegisterRoute(typeof(PeripheralValidationPage));
		navigationBroker.RegisterRoute(typeof(CompletionPage));
	}

	protected override void OnParentSet()
	{
		base.OnParentSet();
		if (base.Parent != null)
			NavigateToEntryPointAsync();
	}

	private async Task NavigateToEntryPointAsync()
	{
		// Forces the rest to run asynchronously, after OnParentSet has returned.
		await Task.CompletedTask.ConfigureAwait(ConfigureAwaitOptions.ForceYielding);
		var entryPoint = VersionTracking.Default.IsFirstLaunchEver ? nameof(InitialSelectLanguagePage) : nameof(ApplicationStartupPage);
		await MainThread.InvokeOnMainThreadAsync(async () =>
		{
			// The leading double slash makes the route absolute, so it replaces the navigation
			// stack.
			await base.GoToAsync($"//{entryPoint}");
		}).ConfigureAwait(false);
	}
}
