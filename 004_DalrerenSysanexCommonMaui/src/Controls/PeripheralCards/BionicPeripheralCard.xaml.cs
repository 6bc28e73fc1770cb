/*
 * Shows a bionic device as a card and drives its connect/disconnect button from two bindable
 * flags, IsConnected and IsTogglePending. Once the template is applied, the button is looked up by
 * name, and each later change to either flag rewrites its text, icon and enabled state. A tap on
 * the internal command marks the toggle pending, awaits the externally bound
 * ToggleConnectionCommand with the binding context, and clears the pending flag afterwards. A new
 * IsConnected value also clears the pending flag, so whichever comes first ends the loading
 * display.
 */
using CommunityToolkit.Mvvm.Input;
using Dalreren.Sysanex.Common.Maui.Controls.Buttons;
using Dalreren.Sysanex.Common.Maui.Utils;
using System.Windows.Input;
using Dalreren.Sysanex.Common.Maui.Brokers.Localizations;

namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralCards;

/// <summary>
/// Card representing a bionic device with connect/disconnect and more actions.
/// </summary>
public partial class BionicPeripheralCard : ContentView
{
	/// <summary>
	/// Set only in OnApplyTemplate; it stays null when the template has no child named
	/// ConnectionButton of type BionicButton, and button updates are then skipped.
	/// </summary>
	private BionicButton? _connectionButton;
	/// <summary>
	/// Created on the first read of ToggleConnectionInternalCommand and reused afterwards, so
	/// bindings see the same command instance.
	/// </summary>
	private AsyncRelayCommand? _toggleConnectionInternalCommand;

	public BionicPeripheralCard()
	{
		InitializeComponent();
	}

	protected override void OnApplyTemplate()
	{
		base.OnApplyTemplate();

		_connectionButton = GetTemplateChild("ConnectionButton") as BionicButton;
		// Refreshes at once because IsConnected or IsTogglePending may have been set before the
		// button was found, when their change callbacks returned without effect.
		UpdateConnectionButton();
	}

	#region Bindable Properties

	public static readonly BindableProperty TitleProperty =
		BindableProperty.Create(nameof(Title), typeof(string), typeof(BionicPeripheralCard), string.Empty);

	public string Title
	{
		get => (string)GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	public static readonly BindableProperty SerialNumberProperty =
		BindableProperty.Create(nameof(SerialNumber), typeof(string), typeof(BionicPeripheralCard), string.Empty);

	public string SerialNumber
	{
		get => (string)GetValue(SerialNumberProperty);
		set => SetValue(SerialNumberProperty, value);
	}

	public static readonly BindableProperty DeviceImageSourceProperty =
		BindableProperty.Create(nameof(DeviceImageSource), typeof(string), typeof(BionicPeripheralCard), string.Empty);

	public string DeviceImageSource
	{
		get => (string)GetValue(DeviceImageSourceProperty);
		set => SetValue(DeviceImageSourceProperty, value);
	}

	public static readonly BindableProperty BatteryPercentageProperty =
		BindableProperty.Create(nameof(BatteryPercentage), typeof(int), typeof(BionicPeripheralCard), 0);

	public int BatteryPercentage
	{
		get => (int)GetValue(BatteryPercentageProperty);
		set => SetValue(BatteryPercentageProperty, value);
	}

	public static readonly BindableProperty IsConnectedProperty =
		BindableProperty.Create(
			nameof(IsConnected),
			typeof(bool),
			typeof(BionicPeripheralCard),
			defaultValue: false,
			propertyChanged: OnConnectionStateChanged);

	public bool IsConnected
	{
		get => (bool)GetValue(IsConnectedProperty);
		set => SetValue(IsConnectedProperty, value);
	}

	public static readonly BindableProperty IsTogglePendingProperty =
		BindableProperty.Create(
			nameof(IsTogglePending),
			typeof(bool),
			typeof(BionicPeripheralCard),
			defaultValue: false,
			propertyChanged: OnTogglePendingChanged);

	public bool IsTogglePending
	{
		get => (bool)GetValue(IsTogglePendingProperty);
		set => SetValue(IsTogglePendingProperty, value);
	}

	public static readonly BindableProperty ShowDeleteActionProperty =
		BindableProperty.Create(nameof(ShowDeleteAction), typeof(bool), typeof(BionicPeripheralCard), false);

	public bool ShowDeleteAction
	{
		get => (bool)GetValue(ShowDeleteActionProperty);
		set => SetValue(ShowDeleteActionProperty, value);
	}

	public static readonly BindableProperty ShowChevronProperty =
		BindableProperty.Create(nameof(ShowChevron), typeof(bool), typeof(BionicPeripheralCard), true);

	public bool ShowChevron
	{
		get => (bool)GetValue(ShowChevronProperty);
		set => SetValue(ShowChevronProperty, value);
	}

	public static readonly BindableProperty ShowEditActionProperty =
		BindableProperty.Create(nameof(ShowEditAction), typeof(bool), typeof(BionicPeripheralCard), false);

	public bool ShowEditAction
	{
		get => (bool)GetValue(ShowEditActionProperty);
		set => SetValue(ShowEditActionProperty, value);
	}

	public static readonly BindableProperty TagTextProperty =
		BindableProperty.Create(nameof(TagText), typeof(string), typeof(BionicPeripheralCard), string.Empty);

	public string TagText
	{
		get => (string)GetValue(TagTextProperty);
		set => SetValue(TagTextProperty, value);
	}

	public static readonly BindableProperty DeleteCommandProperty =
		BindableProperty.Create(nameof(DeleteCommand), typeof(ICommand), typeof(BionicPeripheralCard));

	public ICommand DeleteCommand
	{
		get => (ICommand)GetValue(DeleteCommandProperty);
		set => SetValue(DeleteCommandProperty, value);
	}

	/// <summary>
	/// Typed as IAsyncRelayCommand so the card can await the whole operation and keep the pending
	/// state until it finishes.
	/// </summary>
	public static readonly BindableProperty ToggleConnectionCommandProperty =
		BindableProperty.Create(nameof(ToggleConnectionCommand), typeof(IAsyncRelayCommand), typeof(BionicPeripheralCard));

	public IAsyncRelayCommand ToggleConnectionCommand
	{
		get => (IAsyncRelayCommand)GetValue(ToggleConnectionCommandProperty);
		set => SetValue(ToggleConnectionCommandProperty, value);
	}

	public static readonly BindableProperty DetailsCommandProperty =
		BindableProperty.Create(nameof(DetailsCommand), typeof(ICommand), typeof(BionicPeripheralCard));

	public ICommand DetailsCommand
	{
		get => (ICommand)GetValue(DetailsCommandProperty);
		set => SetValue(DetailsCommandProperty, value);
	}

	#endregion

	private static void OnConnectionStateChanged(BindableObject bindable, object oldValue, object newValue)
	{
		if (bindable is BionicPeripheralCard card)
		{
			// A confirmed state change ends any pending toggle, and the refresh that follows shows
			// the settled label for the new state.
			card.IsTogglePending = false;
			card.UpdateConnectionButton();
		}
	}

	private static void OnTogglePendingChanged(BindableObject bindable, object oldValue, object newValue)
	{
		if (bindable is BionicPeripheralCard card)
		{
			card.UpdateConnectionButton();
		}
	}

	private void UpdateConnectionButton()
	{
		if (_connectionButton is null)
		{
			return;
		}

		// The pending label follows the current state: connected shows the disconnecting text,
		// disconnected shows the connecting text. The loader icon appears and the button is
		// disabled against repeated taps.
		if (IsTogglePending)
		{
			_connectionButton.Text = IsConnected
				? Localizer.Current.LocalizeString("disconnecting")
				: Localizer.Current.LocalizeString("connecting");
			_connectionButton.ImageSource = BionicIcon.LoaderSource;
			_connectionButton.IsEnabled = false;
			return;
		}

		// Example: after a successful connect, IsConnected becomes true and IsTogglePending false,
		// so the button shows the Disconnect text with no image and is enabled again.
		_connectionButton.Text = IsConnected
			? Localizer.Current.LocalizeString("Disconnect")
			: Localizer.Current.LocalizeString("connect");
		_connectionButton.ImageSource = null;
		_connectionButton.IsEnabled = true;
	}

	public ICommand ToggleConnectionInternalCommand
		=> _toggleConnectionInternalCommand ??= new AsyncRelayCommand(ExecuteToggleConnectionAsync);

	private async Task ExecuteToggleConnectionAsync()
	{
		IsTogglePending = true;
		try
		{
			// The card's BindingContext is passed as the command parameter, letting one shared
			// command tell which bound item the card belongs to.
			await ToggleConnectionCommand.ExecuteAsync(BindingContext);
		}
		finally
		{
			// Runs even when the command throws. If IsConnected already changed and cleared the
			// flag, this sets an equal value, which does not raise the change callback again.
			IsTogglePending = false;
		}
	}
}
