/*
 * Image button showing the close icon unscaled and centred, requested at 32 by 32 on tablets and
 * 24 by 24 on every other idiom.
 */
using Microsoft.Maui.Devices;

using Dalreren.Sysanex.Common.Maui.Utils;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel.BuildingBlocks.Buttons;

public class CloseButton : ImageButton
{
    public CloseButton()
    {
        Source = BionicIcon.CloseIconSource;
        Aspect = Aspect.Center;

        var iconSize = DeviceInfo.Idiom == DeviceIdiom.Tablet ? 32 : 24;

        HeightRequest = iconSize;
        WidthRequest = iconSize;
    }
}
