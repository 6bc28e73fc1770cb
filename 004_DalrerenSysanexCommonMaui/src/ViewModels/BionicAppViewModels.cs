using System
.Collections.Generic
;
using System
.Threading
.Tasks
;
using CommunityToolkit
.Mvvm
.ComponentModel
;
using Dalreren
.Sysanex
.Common
.Models
;

namespace Dalreren
.Sysanex
.Common
.Maui
.ViewModels
;

public partial class BionicAppViewModel : ObservableObject
{
    /// <summary>
    /// Gets or sets the current user information.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsAuthenticated))]
    public partial User? CurrentUser { get; set; }

    /// <summary>
    /// Gets a value indicating whether the user is authenticated.
    /// </summary>
    public bool IsAuthenticated => CurrentUser != null;
}
