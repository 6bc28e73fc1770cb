/*
 * Backs a page for connecting a peripheral: binds a new PeripheralConnectionViewModel, sets the
 * order of its input controls, and opens image popups taken from the control template when the
 * serial or PIN help handlers fire.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;

using PelteMex.Views.Controls.Popups;
using PelteMex.ViewModels;
using PelteMex.Models.Services.Views.Peripherals;
using PelteMex.Views.Controls.Peripherals;

namespace PelteMex.Views.Pages;

public partial class PeripheralConnectionPage : ContentPage
{
    public PeripheralConnectionPage()
    {
        // Set before InitializeComponent, so bindings created from the XAML already find the view
        // model.
        BindingContext = new PeripheralConnectionViewModel();

        InitializeComponent();

        InputSemanticOrderView.ViewOrder = new List<View>()
        {
            serialNumberInput, pinCodeInput, findDeviceButton, serialHelpButton, pinHelpButton
        };
    }

    protected override void OnApplyTemplate()
    {
        // The as casts yield null if a part is missing or of another type, and the handlers' ?.
        // calls then do nothing.
        serialImagePopupControl = GetTemplateChild("serialImagePopupControl") as ImagePopupControl;
        pinCodeImagePopupControl = GetTemplateChild("pinCodeImagePopupControl") as ImagePopupControl;
    }

    private void ShowSerialNumberPopup(object sender, EventArgs e)
    {
        serialImagePopupControl?.Open();
    }

    private void ShowPinCodePopup(object sender, EventArgs e)
    {
        pinCodeImagePopupControl?.Open();
    }
}
