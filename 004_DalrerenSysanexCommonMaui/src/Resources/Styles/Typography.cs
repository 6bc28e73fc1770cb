/*
 * Builds a resource dictionary that first loads its markup-defined resources, then adds each font
 * size and line height from BionicTypography, keyed by that member's own name, so pages that merge
 * it can look these values up by key.
 */
namespace Dalreren.Sysanex.Common.Maui.Resources.Styles;

/// <summary>
/// Typography styles.
/// </summary>
public partial class Typography : ResourceDictionary
{
    #region Constructor

    /// <summary>
    /// Initialize a new instance of the <see cref="Typography"/> class.
    /// </summary>
    public Typography()
    {
        // Loading the markup must come first: the indexer writes below run afterwards, so for any
        // key that also exists in the markup, the code value is the one left in the dictionary.
        InitializeComponent();

        // font sizes
        this[nameof(BionicTypography.FontSizeHeader1)] = BionicTypography.FontSizeHeader1;
        // nameof gives only the bare member name, so this key is the string "FontSizeHeader2" with
        // no class prefix, and it follows the member if it is renamed.
        this[nameof(BionicTypography.FontSizeHeader2)] = BionicTypography.FontSizeHeader2;
        this[nameof(BionicTypography.FontSizeSubtitle1)] = BionicTypography.FontSizeSubtitle1;
        this[nameof(BionicTypography.FontSizeSubtitle2)] = BionicTypography.FontSizeSubtitle2;
        this[nameof(BionicTypography.FontSizeBody1)] = BionicTypography.FontSizeBody1;
        this[nameof(BionicTypography.FontSizeBody2)] = BionicTypography.FontSizeBody2;
        this[nameof(BionicTypography.FontSizeCaption)] = BionicTypography.FontSizeCaption;
        this[nameof(BionicTypography.FontSizeLinksLarge)] = BionicTypography.FontSizeLinksLarge;
        this[nameof(BionicTypography.FontSizeLinksMedium)] = BionicTypography.FontSizeLinksMedium;
        this[nameof(BionicTypography.FontSizeLinksSmall)] = BionicTypography.FontSizeLinksSmall;
        this[nameof(BionicTypography.FontSizeLinksSmallest)] = BionicTypography.FontSizeLinksSmallest;
        this[nameof(BionicTypography.FontSizeExtras)] = BionicTypography.FontSizeExtras;

        // Line heights
        this[nameof(BionicTypography.LineHeightHeader1)] = BionicTypography.LineHeightHeader1;
        // Line heights use the same naming scheme, so each key here starts with "LineHeight" and
        // cannot clash with the "FontSize" keys above.
        this[nameof(BionicTypography.LineHeightHeader2)] = BionicTypography.LineHeightHeader2;
        this[nameof(BionicTypography.LineHeightSubtitle1)] = BionicTypography.LineHeightSubtitle1;
        this[nameof(BionicTypography.LineHeightSubtitle2)] = BionicTypography.LineHeightSubtitle2;
        this[nameof(BionicTypography.LineHeightBody1)] = BionicTypography.LineHeightBody1;
        this[nameof(BionicTypography.LineHeightBody2)] = BionicTypography.LineHeightBody2;
        this[nameof(BionicTypography.LineHeightCaption)] = BionicTypography.LineHeightCaption;
        this[nameof(BionicTypography.LineHeightLinksLarge)] = BionicTypography.LineHeightLinksLarge;
        this[nameof(BionicTypography.LineHeightLinksMedium)] = BionicTypography.LineHeightLinksMedium;
        this[nameof(BionicTypography.LineHeightLinksSmall)] = BionicTypography.LineHeightLinksSmall;
        this[nameof(BionicTypography.LineHeightLinksSmallest)] = BionicTypography.LineHeightLinksSmallest;
        // This completes twelve font-size and twelve line-height keys, one pair for each text
        // style from Header1 to Extras.
        this[nameof(BionicTypography.LineHeightExtras)] = BionicTypography.LineHeightExtras;
    }

    #endregion
}
