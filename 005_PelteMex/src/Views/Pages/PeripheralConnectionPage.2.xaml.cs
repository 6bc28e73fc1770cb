/*
 * Gives the page a fresh view model as binding context, fetches two image popups from its control
 * template, and opens one per handler.
 */
using PelteMex.ViewModels;

namespace PelteMex.Views.Pages;

/// <summary>
/// 디바이스 연결 페이지.
/// </summary>
public partial class PeripheralConnectionPage : ContentPage
{
    #region 생성자

    public PeripheralConnectionPage()
    {
        // Set before InitializeComponent, so bindings built from the XAML find their source at
        // once.
        BindingContext = new PeripheralConnectionViewModel();

        InitializeComponent();
    }

    #endregion

    #region 이벤트 핸들러

    protected override void OnApplyTemplate()
    {
        // The as cast leaves null if the part is missing or of another type; the handlers' ?. then
        // skips Open.
        serialImagePopupControl = GetTemplateChild("serialImagePopupControl") as Controls.Popups.ImagePopupControl;
        pinCodeImagePopupControl = GetTemplateChild("pinCodeImagePopupControl") as Controls.Popups.ImagePopupControl;
    }

    private void ShowSerialNumberPopup(object sender, EventArgs e)
    {
        serialImagePopupControl?.Open();
    }

    private void ShowPinCodePopup(object sender, EventArgs e)
    {
        pinCodeImagePopupControl?.Open();
    }
    #endregion
}
