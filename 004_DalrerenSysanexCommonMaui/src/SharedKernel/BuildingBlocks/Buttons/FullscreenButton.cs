/*
 * Image button showing the fullscreen icon. Aspect.Center draws the image at its own size, and the
 * requested square is 32 on tablets and 24 elsewhere.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;

using Microsoft.Maui.Graphics;
using Dalreren.Sysanex.Common.Maui.Utils;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel.BuildingBlocks.Buttons;

public class FullscreenButton : ImageButton
{
    public FullscreenButton()
    {
        Source = BionicIcon.Fullscreen;
        Aspect = Aspect.Center;

        var iconSize = DeviceInfo.Idiom == DeviceIdiom.Tablet ? 32 : 24;

        HeightRequest = iconSize;
        WidthRequest = iconSize;
    }
}
