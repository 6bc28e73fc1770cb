/*
 * Combines a country dropdown with a phone-number entry inside a templated view. Typing in the
 * search bar replaces ItemsSource with countries filtered by dialling code or by name, and picking
 * a country sets SelectedCountry and moves focus, with the soft keyboard, to the phone entry. The
 * entry and dropdown are found only once the template is applied, so every use of them tolerates
 * null. Completing or leaving the entry is passed on to subscribers as this control's own
 * Completed and Unfocused events.
 */
using System.Text.RegularExpressions;
using CommunityToolkit.Maui.Core.Platform;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Dalreren.Sysanex.Common.Maui.Controls.Dropdowns;
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Maui.Controls.InputLayouts;

public partial class BionicTextPhoneLayout : TemplatedView
{
    /// <summary>
    /// Each instance's default comes from its own call to Countries.All(); the search handler
    /// assigns new lists here rather than changing this one.
    /// </summary>
    public static readonly BindableProperty ItemsSourceProperty =
        BindableProperty.Create(
            nameof(ItemsSource), typeof(List<Country>),
            typeof(BionicTextPhoneLayout),
            null, BindingMode.TwoWay,
            defaultValueCreator: _ => Countries.All());

    public static readonly BindableProperty PhoneNumberProperty =
        BindableProperty.Create(nameof(PhoneNumber), typeof(string),
            typeof(BionicTextPhoneLayout), null, BindingMode.OneWay);

    public static readonly BindableProperty SelectedCountryProperty =
        BindableProperty.Create(nameof(SelectedCountry), typeof(Country),
            typeof(BionicTextPhoneLayout), default(Country), BindingMode.TwoWay);

    public static readonly BindableProperty NextInputProperty =
        BindableProperty.Create(nameof(NextInput), typeof(InputView),
            typeof(BionicTextPhoneLayout), null, BindingMode.OneWay);

    public static readonly BindableProperty HasErrorProperty =
        BindableProperty.Create(nameof(HasError), typeof(bool),
            typeof(InputView), null, BindingMode.OneWay);

    public List<Country> ItemsSource
    {
        get => (List<Country>)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public string PhoneNumber
    {
        get => (string)GetValue(PhoneNumberProperty);
        set => SetValue(PhoneNumberProperty, value);
    }

    public Country SelectedCountry
    {
        get => GetValue(SelectedCountryProperty) as Country;
        set => SetValue(SelectedCountryProperty, value);
    }

    public InputView NextInput
    {
        get => (InputView)GetValue(NextInputProperty);
        set => SetValue(NextInputProperty, value);
    }

    public bool HasError
    {
        get => (bool)GetValue(HasErrorProperty);
        set => SetValue(HasErrorProperty, value);
    }

    private Entry phoneEntry;
    private DropdownControl dropdownControl;

    public BionicTextPhoneLayout()
    {
        InitializeComponent();
    }
    
    protected override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Template parts stay null until the template is applied, and a part of another type makes
        // the cast throw.
        phoneEntry = (Entry)GetTemplateChild("phoneEntry");
        dropdownControl = (DropdownControl)GetTemplateChild("dropdownControl");
    }

    private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Takes the first selected item, or null when the selection is cleared.
        SelectedCountry = e.CurrentSelection.Count > 0 ? e.CurrentSelection[0] as Country : null;
        phoneEntry?.Focus();

        // The keyboard is requested only when it is not already showing, and the request runs on
        // the main thread.
        if (phoneEntry is not null && !phoneEntry.IsSoftKeyboardShowing())
            MainThread.InvokeOnMainThreadAsync(async () => await phoneEntry.ShowKeyboardAsync());
    }

    private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
    {
        var allCountries = Countries.All();
        var searchText = e.NewTextValue ?? string.Empty;

        // Drops every character except ASCII letters and digits only when what is left is a dialling
        // code or nothing, so "+44" becomes "44" and takes the dialling-code branch below. Name
        // searches keep their spaces, hyphens and accented letters.
        var strippedText = AlphaNumericRegex().Replace(searchText, "");
        // Examples: "  " strips to empty and has no letters, so it becomes empty and lists every
        // country; "UK 44" strips to "UK44", which is not all digits, so the trimmed text searches
        // names.
        searchText = (string.IsNullOrEmpty(strippedText) ? !searchText.Any(char.IsLetter) : PhoneCodeRegex().IsMatch(strippedText))
            ? strippedText
            : searchText.Trim();

        if (string.IsNullOrWhiteSpace(searchText))
        {
            ItemsSource = allCountries;
        }
        else if (PhoneCodeRegex().IsMatch(searchText))
        {
            // Dialling codes come from the CountryData.Standard list, and a code matches when it
            // contains the typed digits anywhere, so a partial code matches every code that
            // contains it.
            var countryNugetList = new CountryData.Standard.CountryHelper().GetCountryData();
            var matchedCountries = countryNugetList.Where(c => c.PhoneCode.Contains(searchText)).ToList();

            // Library entries are mapped back to local countries by name, ignoring case, so a
            // local country whose Name differs from the library's name is left out.
            var filteredCountries = allCountries.Where(local =>
                matchedCountries.Any(nuget =>
                    nuget.CountryName.Equals(local.Name, StringComparison.OrdinalIgnoreCase)
                )
            ).ToList();

            ItemsSource = filteredCountries;
        }
        else
        {
            // Substring match on the name using current-culture, case-insensitive comparison.
            var filteredCountries =
                allCountries.Where(c => c.Name.Contains(searchText, StringComparison.CurrentCultureIgnoreCase))
                    .ToList();
            ItemsSource = filteredCountries;
        }
    }

    public event EventHandler Completed;

    private void PhoneEntry_Completed(object sender, EventArgs e)
    {
        // Focus moves to the next input before subscribers hear of completion, and only then is
        // this entry unfocused.
        NextInput?.Focus();
        Completed?.Invoke(this, e);
        if (sender is Entry entry)
        {
            entry.Unfocus(); // Hide keyboard immediately
        }
    }

    public void Show()
    {
        dropdownControl?.Show();
    }

    public event EventHandler Unfocused;

    private void PhoneEntry_Unfocused(object sender, FocusEventArgs e)
    {
        // Subscribers get this control as sender, with the entry's original FocusEventArgs.
        Unfocused?.Invoke(this, e);

        if (sender is Entry entry)
        {
            // Unfocus the Entry (this will hide the keyboard)
            entry.Unfocus();
        }
    }

    /// <summary>
    /// Matches any single character that is not an ASCII letter or digit.
    /// </summary>
    [GeneratedRegex("[^A-Za-z0-9]")]
    private static partial Regex AlphaNumericRegex();

    /// <summary>
    /// Matches a whole string of one or more digits, which the search treats as a dialling code.
    /// </summary>
    [GeneratedRegex(@"^\d+$")]
    private static partial Regex PhoneCodeRegex();
}
