namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralCards;

/// <summary>
/// Represents an icon used for card actions (e.g., Details). Automatically adjusts size and spacing
/// based on device idiom (phone/tablet).
/// </summary>
public class CardActionIcon : Image
{
    public CardActionIcon()
    {
        var isTablet = DeviceInfo.Idiom == DeviceIdiom.Tablet;

        HeightRequest = isTablet ? 32 : 24;
        WidthRequest = isTablet ? 32 : 24;
        Margin = isTablet ? new Thickness(0, 0, 8, 0) : Thickness.Zero;
        VerticalOptions = LayoutOptions.Start;
    }
}

/// <summary>
/// A styled border container for peripheral card content with tablet-aware padding and shadow resources.
/// </summary>
public class PeripheralCardBorder : Border
{
    public PeripheralCardBorder()
    {
        // Application.Current and all three resource keys must exist when this is constructed. A
        // missing key or a resource of another type throws.
        var resources = Application.Current!.Resources!;
        var isTablet = DeviceInfo.Idiom == DeviceIdiom.Tablet;

        StrokeThickness = 0;
        Background = (Brush)(Color)resources["BackgroundDefault"];
        StrokeShape = (IShape)resources["CornerRadiusSmShape"];
        Shadow = (Shadow)resources["ShadowSm"];
        // On tablets, Thickness(16, 24) gives 16 left/right and 24 top/bottom.
        Padding = isTablet
                ? new Thickness(16, 24)
                : new Thickness(16);
    }
}
