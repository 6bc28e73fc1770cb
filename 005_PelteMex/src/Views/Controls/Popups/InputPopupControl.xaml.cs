/*
 * A reusable popup view with a title, a description, one text input and a validation message, all
 * exposed as bindable properties that a page or view model sets through bindings. Each CLR
 * property is a thin wrapper over its BindableProperty, so values set from code and values set by
 * bindings share one store. Open and Close only toggle IsOpen, and showing or hiding is left to
 * whatever is bound to that flag. Cancel and submit behaviour comes from outside as commands.
 */
using System;
using Microsoft.Maui.Controls;
using PelteMex.Views.Controls.Marginals;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace PelteMex.Views.Controls.Popups;

public partial class InputPopupControl : ContentView
{
    /// <summary>
    /// The host supplies this command, and the control's code never invokes it itself, so the
    /// layout has to bind to it for cancel to do anything.
    /// </summary>
    public ICommand CancelCommand
    {
        get => (ICommand)GetValue(CancelCommandProperty);
        set => SetValue(CancelCommandProperty, value);
    }

    public ICommand SubmitCommand
    {
        get => (ICommand)GetValue(SubmitCommandProperty);
        set => SetValue(SubmitCommandProperty, value);
    }

    public bool IsOpen
    {
        get => (bool)GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public string PlaceHolderLabelText
    {
        get => (string)GetValue(PlaceHolderLabelTextProperty);
        set => SetValue(PlaceHolderLabelTextProperty, value);
    }

    /// <summary>
    /// The value is registered with BindingMode.OneWay, so a binding that gives no explicit mode
    /// only pushes values from the source into this property.
    /// </summary>
    public string InputText
    {
        get => (string)GetValue(InputTextProperty);
        set => SetValue(InputTextProperty, value);
    }

    public string InputValidationText
    {
        get => (string)GetValue(InputValidationTextProperty);
        set => SetValue(InputValidationTextProperty, value);
    }

    public InputPopupControl()
    {
        InitializeComponent();
    }

    public void Open()
    {
        IsOpen = true;
    }

    /// <summary>
    /// It has the EventHandler signature, so a UI event such as a dismiss tap can close the popup
    /// without a command.
    /// </summary>
    void Close( object sender, EventArgs e )
    {
        IsOpen = false;
    }

    /// <summary>
    /// It has the same effect as the event-handler overload, for callers working in code.
    /// </summary>
    public void Close()
    {
        IsOpen = false;
    }

    public static readonly BindableProperty CancelCommandProperty = BindableProperty.Create( nameof( CancelCommand ), typeof( ICommand ), typeof( NavigationFooterControl ), null, BindingMode.OneWay );

    public static readonly BindableProperty SubmitCommandProperty = BindableProperty.Create( nameof( SubmitCommand ), typeof( ICommand ), typeof( NavigationFooterControl ), null, BindingMode.OneWay );

    public static readonly BindableProperty IsOpenProperty = BindableProperty.Create( nameof( IsOpen ), typeof( bool ), typeof( InputPopupControl ), null, BindingMode.OneWay );

    public static readonly BindableProperty TitleProperty = BindableProperty.Create( nameof( Title ), typeof( string ), typeof( InputPopupControl ), null, BindingMode.OneWay );

    public static readonly BindableProperty DescriptionProperty = BindableProperty.Create( nameof( Description ), typeof( string ), typeof( InputPopupControl ), null, BindingMode.OneWay );

    public static readonly BindableProperty PlaceHolderLabelTextProperty = BindableProperty.Create( nameof( PlaceHolderLabelText ), typeof( string ), typeof( InputPopupControl ), null, BindingMode.OneWay );

    public static readonly BindableProperty InputTextProperty = BindableProperty.Create( nameof( InputText ), typeof( string ), typeof( InputPopupControl ), null, BindingMode.OneWay );

    public static readonly BindableProperty InputValidationTextProperty = BindableProperty.Create( nameof( InputValidationText ), typeof( string ), typeof( InputPopupControl ), null, BindingMode.OneWay );
}
