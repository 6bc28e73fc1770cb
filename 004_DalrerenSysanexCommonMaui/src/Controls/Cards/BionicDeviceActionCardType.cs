/*
 * Layout orientation of a device action card, Horizontal or Vertical.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.Cards;

public enum BionicDeviceActionCardType
{
    Horizontal,
    Vertical
}
