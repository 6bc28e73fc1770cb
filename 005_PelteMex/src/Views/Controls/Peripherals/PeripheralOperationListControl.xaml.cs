/*
 * Shows a list of peripheral operations through two bindable properties, the operation collection
 * and the selected operation, which a page can bind. Its selection handler undoes a pick of a
 * disabled operation by restoring the previous selection.
 */
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using PelteMex.Models.Services.Views.Peripherals;

namespace PelteMex.Views.Controls.Peripherals;

public partial class PeripheralOperationListControl : ContentView
{
    /// <summary>
    /// Created with no default value or change callback, so the property reads null until it is
    /// bound or set.
    /// </summary>
    public static readonly BindableProperty PeripheralOperationsProperty =
        BindableProperty.Create(
            nameof(PeripheralOperations),
            typeof(ObservableCollection<PeripheralOperationView>),
            typeof(PeripheralOperationListControl)
        );
    public ObservableCollection<PeripheralOperationView> PeripheralOperations
    {
        get => (ObservableCollection<PeripheralOperationView>)GetValue(PeripheralOperationsProperty);
        set => SetValue(PeripheralOperationsProperty, value);
    }
    public static readonly BindableProperty SelectedPeripheralOperationProperty =
        BindableProperty.Create(
            nameof(SelectedPeripheralOperation),
            typeof(PeripheralOperationView),
            typeof(PeripheralOperationListControl)
        );
    public PeripheralOperationView SelectedPeripheralOperation
    {
        get => (PeripheralOperationView)GetValue(SelectedPeripheralOperationProperty);
        set => SetValue(SelectedPeripheralOperationProperty, value);
    }
    public PeripheralOperationListControl()
    {
        InitializeComponent();
    }

    private void OnSelectionChanged(object sender, SelectionChangedEventArgs e) 
    {
        // Only the first current item is checked; an empty selection gives null and leaves the
        // selection unchanged.
        var lastSelectedItem = e.CurrentSelection.ToList().FirstOrDefault() as PeripheralOperationView;
        if (lastSelectedItem?.Disabled == true) {
            // Setting SelectedItem raises this handler again with the restored item, which ends
            // there when it is null or enabled.
            var previousSelectedItem = e.PreviousSelection.ToList().FirstOrDefault() as PeripheralOperationView;
            (sender as CollectionView).SelectedItem = previousSelectedItem;
        }
    }
}
