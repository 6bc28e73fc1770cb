using Dalreren.Sysanex.Common.Models;
using System.Collections.Generic;


namespace PelteMex.Views.Controls.Languages;

/// <summary>
/// A radio group control that displays a list of selectable languages
/// </summary>
public partial class LanguageListControl : ContentView
{
	/// <summary>
	/// Initializes a new instance of the LanguageListControl class
	/// </summary>
	public LanguageListControl()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Bindable property for the list of languages to display.
	/// </summary>
	public static readonly BindableProperty LanguagesProperty = BindableProperty.Create(
		nameof(Languages),
		typeof(List<Language>),
		typeof(LanguageListControl));

	/// <summary>
	/// Only the list reference is bound one way; items added to this List later are not shown
	/// unless the property is set again.
	/// </summary>
	public List<Language> Languages
	{
		get => (List<Language>)GetValue(LanguagesProperty);
		set => SetValue(LanguagesProperty, value);
	}

	/// <summary>
	/// Bindable property for the currently selected language.
	/// </summary>
	public static readonly BindableProperty SelectedLanguageProperty = BindableProperty.Create(
		nameof(SelectedLanguage),
		typeof(Language),
		typeof(LanguageListControl));

	/// <summary>
	/// Two-way bound to the inner CollectionView's SelectedItem, so a tap there writes back here
	/// and a value set here drives the highlighted "Selected" visual state.
	/// </summary>
	public Language SelectedLanguage
	{
		get => (Language)GetValue(SelectedLanguageProperty);
		set => SetValue(SelectedLanguageProperty, value);
	}

}
