/*
 * Extends the XAML-backed content view's partial class with one settable command property.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Dalreren.Sysanex.Common.Maui.Controls.Accordion;

[XamlFilePath("Controls\\Accordion\\SmallAccordionControl.xaml")]
public partial class SmallAccordionControl : ContentView
{
	/// <summary>
	/// A plain auto-property rather than a BindableProperty; null until a command is assigned.
	/// </summary>
	public ICommand OpenedCommand { get; set; }
}
