/*
 * A country picker built around a popup dropdown. AllCountries feeds the list, and picking an item
 * writes SelectedCountry (two-way by default) and closes the popup. Typing in the search box
 * replaces AllCountries with Countries.All() filtered by a case-insensitive name match. On close,
 * the search is reset and Closing is re-raised; Opening is passed straight through.
 */
using Dalreren.Sysanex.Common.Models;
using Microsoft.Maui.Controls;
namespace Dalreren.Sysanex.Common.Maui.Controls.Dropdowns;

[Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class CountryDropdownControl : ContentView
{
    /// <summary>
    /// Captured from the first TextChanged sender so ResetSearch can clear it; stays null until
    /// text is typed or if the sender is not an Entry.
    /// </summary>
    private Entry? searchEntry;

    public static readonly BindableProperty AllCountriesProperty = BindableProperty.Create(
        nameof(AllCountries),
        typeof(List<Country>),
        typeof(CountryDropdownControl),
        defaultValueCreator:(b) => Countries.All(),
        defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty SelectedCountryProperty = BindableProperty.Create(
        nameof(SelectedCountry),
        typeof(Country),
        typeof(CountryDropdownControl),
        defaultBindingMode: BindingMode.TwoWay);

    public event EventHandler? Closing;
    public event EventHandler? Opening;

    public List<Country> AllCountries
    {
        get => (List<Country>)GetValue(AllCountriesProperty);
        set => SetValue(AllCountriesProperty, value);
    }

    public Country? SelectedCountry
    {
        get => (Country)GetValue(SelectedCountryProperty);
        set => SetValue(SelectedCountryProperty, value);
    }

    public CountryDropdownControl()
    {
        InitializeComponent();
    }

    private void CollectionView_SelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        // An emptied selection sets SelectedCountry to null rather than keeping the old value.
        SelectedCountry = e.CurrentSelection.Count > 0 ? e.CurrentSelection[0] as Country : null;
        countryDropdown.ClosePopup();
    }

    private void SearchBar_TextChanged(object? sender, TextChangedEventArgs e)
    {
        if (searchEntry == null)
        {
            searchEntry = sender as Entry;
        }

        var searchText = e.NewTextValue;
        // Filtering always starts from the full list, not the current AllCountries, so deleting
        // characters widens the results again.
        var countries = Countries.All();

        AllCountries = string.IsNullOrEmpty(searchText) ?
          countries :
          [.. countries.Where(c => c.Name.Contains(searchText, StringComparison.CurrentCultureIgnoreCase))];
    }

    private void ResetSearch()
    {
        if (searchEntry != null)
        {
            searchEntry.Text = string.Empty;
        }

        AllCountries = Countries.All();
    }

    public void Show() => countryDropdown.Show();

    private void countryDropdown_Closing(object sender, EventArgs e)
    {
        // Reset runs before subscribers hear Closing, so the next Show starts unfiltered.
        ResetSearch();
        Closing?.Invoke(this, EventArgs.Empty);
    }

    private void countryDropdown_Opening(object sender, EventArgs e) => Opening?.Invoke(this, EventArgs.Empty);
}
