/*
 * Two tag sizes, Small and Regular, for tag controls.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.Tags;

public enum BionicTagSizeEnum
{
    Small,
    Regular
}
