using Microsoft.Maui.Devices;

namespace Dalreren.Sysanex.Common.Maui.Resources.Styles;

/// <summary>
/// Provides typography-related constants and utilities for the Bionic platform.
/// </summary>
/// <remarks>This class exposes font size and line height values optimized for various device types. Values are
/// selected based on the device idiom, such as phone or tablet, to ensure consistent typography across platforms.
/// Use these constants when implementing custom typography or styling in user interfaces targeting multiple devices.</remarks>
public static class BionicTypography
{
    /// <summary>
    /// The idiom is read on every access. Any device that is not a tablet, including desktop or
    /// watch, gets the smaller phone values.
    /// </summary>
    private static bool IsTablet => DeviceInfo.Current.Idiom == DeviceIdiom.Tablet;

    public static double FontSizeHeader1 => IsTablet ? 40 : 32;
    public static double FontSizeHeader2 => IsTablet ? 32 : 24;

    public static double FontSizeSubtitle1 => IsTablet ? 24 : 20;
    public static double FontSizeSubtitle2 => IsTablet ? 20 : 18;

    public static double FontSizeBody1 => IsTablet ? 18 : 16;
    public static double FontSizeBody2 => IsTablet ? 16 : 14;

    public static double FontSizeCaption => IsTablet ? 14 : 12;

    /// <summary>
    /// Link and extras sizes ignore the idiom, so phones and tablets share them.
    /// </summary>
    public static double FontSizeLinksLarge => 18;
    public static double FontSizeLinksMedium => 16;
    public static double FontSizeLinksSmall => 14;
    public static double FontSizeLinksSmallest => 12;

    public static double FontSizeExtras => 14;

    public static double LineHeightHeader1 => IsTablet ? 60 : 40;
    public static double LineHeightHeader2 => IsTablet ? 40 : 36;

    public static double LineHeightSubtitle1 => IsTablet ? 36 : 30;
    public static double LineHeightSubtitle2 => IsTablet ? 30 : 28;

    public static double LineHeightBody1 => IsTablet ? 28 : 24;
    public static double LineHeightBody2 => IsTablet ? 24 : 21;

    public static double LineHeightCaption => IsTablet ? 21 : 18;


    /// <summary>
    /// Each link line height is 1.5 times its font size; for example 18 gives 27 and 12 gives 18.
    /// The same holds for extras, where 14 gives 21.
    /// </summary>
    public static double LineHeightLinksLarge => 27;
    public static double LineHeightLinksMedium => 24;
    public static double LineHeightLinksSmall => 21;
    public static double LineHeightLinksSmallest => 18;

    public static double LineHeightExtras => 21;
}
