/*
 * Shows a Syncfusion popup from the control template as a dropdown beside a target view, filled
 * from a DataTemplate. ShowRelativeToAsync sums the target's position up its parent chain,
 * estimates the popup's height from a fresh template instance, and opens below or above. Template,
 * binding context and open/close notifications pass between this view and the popup, so showing
 * and closing do nothing until OnApplyTemplate has found it.
 */
using System.ComponentModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Toolkit.Popup;
using PopupAutoSizeMode = Syncfusion.Maui.Toolkit.Popup.PopupAutoSizeMode;

namespace Dalreren.Sysanex.Common.Maui.Controls.Dropdowns;

public partial class DropdownContent : TemplatedView {
	public static readonly BindableProperty DataTemplateProperty =
		BindableProperty.Create(nameof(DataTemplate), typeof(DataTemplate), typeof(DropdownContent));

	/// <summary>
	/// Set only by OnApplyTemplate; while null, every use of it is skipped.
	/// </summary>
	private SfPopup? popup;

	public DataTemplate DataTemplate {
		get => (DataTemplate)GetValue(DataTemplateProperty);
		set => SetValue(DataTemplateProperty, value);
	}

	public DropdownContent() {
		InitializeComponent();
	}

	protected override void OnApplyTemplate() {
		base.OnApplyTemplate();

		popup = GetTemplateChild("popup") as SfPopup;
	}

	/// <summary>
	/// Show the dropdown next to the target view, opening upward when there is
	/// not enough room below it.
	/// </summary>
	public void ShowRelativeTo(View target) {
		// The task is discarded, so callers get no completion signal.
		_ = ShowRelativeToAsync(target);
	}

	public async Task ShowRelativeToAsync(View target) {
		if (popup is null || target is null) {
			return;
		}

		var relativePosition = PopupRelativePosition.AlignBottom;
		var verticalOffset = 4.0;

		try {
			var displayInfo = DeviceDisplay.MainDisplayInfo;
			// Pixels divided by density give device-independent units, the same units as the
			// summed layout coordinates.
			var screenHeight = displayInfo.Height / displayInfo.Density;

			var targetLocation = await GetLocationOnScreenAsync(target);
			var targetTop = targetLocation.Y;
			// Uses the laid-out height, then HeightRequest with negatives treated as 0, then an
			// unconstrained measure if both are zero.
			var targetHeight = target.Height > 0
				? target.Height
				: Math.Max(target.HeightRequest, 0);

			if (targetHeight <= 0) {
				targetHeight = target.Measure(double.PositiveInfinity, double.PositiveInfinity).Height;
			}

			var targetBottom = targetTop + targetHeight;
			var spaceAbove = targetTop;
			var spaceBelow = screenHeight - targetBottom;

			var estimatedPopupHeight = await EstimatePopupHeightAsync();
			// Example: screen 800 with the target spanning 660 to 700 leaves 100 below, under the
			// 240 minimum estimate, and 660 above, so it opens upward.
			var openUpward = spaceBelow < estimatedPopupHeight && spaceAbove > spaceBelow;

			if (openUpward) {
				relativePosition = PopupRelativePosition.AlignTop;
				verticalOffset = -12;
			}

			popup.ShowRelativeToView(target, relativePosition, target.X, verticalOffset);
		} catch {
			// Fall back to the stable below-position path if anything goes wrong.
			popup.ShowRelativeToView(target, relativePosition, target.X, verticalOffset);
		}
	}

	public void Close() {
		popup?.Dismiss();
	}

	protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null) {
		base.OnPropertyChanged(propertyName);

		if (propertyName == DataTemplateProperty.PropertyName && DataTemplate is not null) {
			popup?.ContentTemplate = DataTemplate;
		}
	}

	public event EventHandler<EventArgs>? Closing;

	/// <summary>
	/// The cancel argument is not passed on, so Closing subscribers cannot stop the dismissal.
	/// </summary>
	private void Popup_Closing(object? sender, CancelEventArgs e) {
		Closing?.Invoke(this, EventArgs.Empty);
	}

	protected override void OnBindingContextChanged() {
		base.OnBindingContextChanged();

		if (popup is not null) {
			popup.BindingContext = BindingContext;
		}
	}

	public event EventHandler<EventArgs>? Opening;

	private void Popup_Opening(object? sender, CancelEventArgs e) {
		Opening?.Invoke(this, EventArgs.Empty);
	}

	private async Task<double> EstimatePopupHeightAsync() {
		// Measures a separate template instance given this view's binding context.
		if (DataTemplate?.CreateContent() is View templateView) {
			templateView.BindingContext = BindingContext;
			await Task.Yield();
			var measured = templateView.Measure(double.PositiveInfinity, double.PositiveInfinity);
			return Math.Max(240, measured.Height);
		}

		return 240;
	}

	private static async Task<Point> GetLocationOnScreenAsync(VisualElement element) {
		await Task.Yield();
		double x = 0, y = 0;
		// Example: a target at Y 50 whose parent ScrollView sits at Y 100 and is scrolled 30 down
		// gives 50 + 100 - 30 = 120.
		for (Element? current = element; current is VisualElement visual; current = current.Parent) {
			x += visual.X;
			y += visual.Y;
			if (visual is ScrollView scrollView) {
				x -= scrollView.ScrollX;
				y -= scrollView.ScrollY;
			}
		}
		return new Point(x, y);
	}
}
