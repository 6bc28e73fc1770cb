/*
 * Keeps a bottom sheet's open state in step with a bindable filter model, in both directions. When
 * Model is replaced, OnModelChanged moves the PropertyChanged subscription from the old model to
 * the new one. From then on, a change to the model's IsOpen opens or closes the sheet. Any close
 * of the sheet, by the close button or otherwise, writes false back to the model. The apply button
 * runs the model's ApplyCommand.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Syncfusion.Maui.Toolkit.BottomSheet;

namespace Dalreren.Sysanex.Common.Maui.Controls.Filters;

public partial class BionicFilterSheetControl : SfBottomSheet
{
    public static readonly BindableProperty ModelProperty =
        BindableProperty.Create(
            nameof(Model),
            typeof(BionicFilterSheetModel),
            typeof(BionicFilterSheetControl),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnModelChanged);

    public BionicFilterSheetModel? Model
    {
        get => (BionicFilterSheetModel)GetValue(ModelProperty);
        set => SetValue(ModelProperty, value);
    }

    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(
            nameof(Title),
            typeof(string),
            typeof(BionicFilterSheetControl),
            string.Empty,
            BindingMode.TwoWay);

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public BionicFilterSheetControl()
    {
        InitializeComponent();
    }

    private static void OnModelChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        if (bindable is not BionicFilterSheetControl control)
            return;

        if (oldValue is BionicFilterSheetModel oldModel)
        {
            // Unsubscribing the replaced model stops it from still opening or closing this sheet
            // after a new model is bound.
            oldModel.PropertyChanged -= control.OnModelPropertyChanged;
        }

        if (newValue is BionicFilterSheetModel newModel)
        {
            newModel.PropertyChanged += control.OnModelPropertyChanged;
        }
    }

    private void OnModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(BionicFilterSheetModel.IsOpen))
        {
            // Model is expected to be non-null here because only the currently bound model stays
            // subscribed.
            IsOpen = Model!.IsOpen;
        }
    }

    protected override void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        // Only closing is written back, so opening is always driven from the model side.
        if (propertyName == nameof(IsOpen) && Model is not null && IsOpen == false)
        {
             Model.IsOpen = false;
        }
    }

    private void CloseButton_Clicked(object? sender, EventArgs e)
    {
        IsOpen = false;
    }

    private void ApplyButton_Clicked(object? sender, EventArgs e)
    {
        // When no model is bound, the click does nothing.
        Model?.ApplyCommand.Execute(null);
    }
}
