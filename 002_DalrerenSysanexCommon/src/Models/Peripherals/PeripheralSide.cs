/*
 * Each side carries a lowercase DataAnnotations Display name. Unknown is 2, not 0, so a default
 * value reads as Left.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalreren.Sysanex.Common.Models.Peripherals;

public enum PeripheralSide
{
    [Display(Name = "left")]  Left  = 0,
    [Display(Name = "right")] Right = 1,
    [Display(Name = "unknown")] Unknown = 2
}
