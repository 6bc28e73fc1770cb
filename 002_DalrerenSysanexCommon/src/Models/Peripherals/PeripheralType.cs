/*
 * Peripheral kinds whose Display names hold marketed names with a registered-trademark sign.
 * Unknown at 0 has no Display attribute, so code reading it must handle its absence. Member names
 * such as Rheo3 do not match their display text.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalreren.Sysanex.Common.Models.Peripherals;

public enum PeripheralType
{
    Unknown     = 0,
    [Display(Name = "Proprio Foot®")]
    ProprioFoot = 1,
    [Display(Name = "Rheo Knee®")]
    Rheo3       = 2,
    [Display(Name = "Rheo Knee® XC")]
    RheoXC      = 3,
    [Display(Name = "Rheo Knee® WP")]
    RheoWP      = 4,
    [Display(Name = "Navii®")]
    Navii       = 5,
    [Display(Name = "Power Knee®")]
    PowerKnee   = 6
}
