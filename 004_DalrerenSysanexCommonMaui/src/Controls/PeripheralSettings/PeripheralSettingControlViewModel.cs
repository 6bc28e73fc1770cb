using CommunityToolkit.Mvvm.ComponentModel;

namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralSettings;

/// <summary>
/// Base setting control that can be embedded by display or input hosts.
/// </summary>
public abstract partial class PeripheralSettingControlViewModel : ObservableObject
{
  [ObservableProperty]
  public partial bool IsReadOnly { get; set; }

  /// <summary>
  /// Defaults for controls with no boolean state or label; assigning IsOn on this base does
  /// nothing.
  /// </summary>
  public virtual bool IsOn { get => false; set { } }
  public virtual string? DisplayValue => null;
}
