using Colors = Microsoft.Maui.Graphics.Colors;

namespace Dalreren.Sysanex.Common.Maui.Controls.Buttons;

public class BionicButton : Button
{
    public static readonly BindableProperty SizeProperty = BindableProperty.Create(
        nameof(Size),
        typeof(ButtonSize),
        typeof(BionicButton),
        defaultValue: ButtonSize.Large,
        propertyChanged: OnStylePropertyChanged);

    public static readonly BindableProperty TypeProperty = BindableProperty.Create(
        nameof(Type),
        typeof(ButtonType),
        typeof(BionicButton),
        defaultValue: ButtonType.Primary,
        propertyChanged: OnStylePropertyChanged);

    public BionicButton()
    {
        ApplyButtonStyle();

        Loaded += OnLoaded;
    }

    private void OnLoaded(object? sender, EventArgs e)
    {
        UpdateImageTint();
    }

    protected override void ChangeVisualState()
    {
        base.ChangeVisualState();
        UpdateImageTint();
    }

    private void UpdateImageTint()
    {
        if (ImageSource is not null)
        {
            var platformView = this.Handler?.PlatformView;

#if IOS
#pragma warning disable CA1416 // Disable warning for platform-specific usage

            if (platformView is UIKit.UIButton uiButton)
            {
                var state = IsEnabled
                    ? (IsPressed
                        ? UIKit.UIControlState.Highlighted
                        : UIKit.UIControlState.Normal)
                    : UIKit.UIControlState.Disabled;

                if (uiButton.ImageView?.Image is UIKit.UIImage image)
                {
                    uiButton.ImageView.TintColor = uiButton.TitleColor(state);
                }
            }

#pragma warning restore CA1416
#endif
        }
    }

    public ButtonSize Size
    {
        get => (ButtonSize)GetValue(SizeProperty);
        set => SetValue(SizeProperty, value);
    }

    public ButtonType Type
    {
        get => (ButtonType)GetValue(TypeProperty);
        set => SetValue(TypeProperty, value);
    }

    private static void OnStylePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is BionicButton button)
        {
            button.ApplyButtonStyle();
        }
    }

    private void ApplyButtonStyle()
    {
        var styleKey = Type switch
        {
            ButtonType.Primary => BionicButtonConstants.PrimaryButtonStyleKey,
            ButtonType.Secondary => BionicButtonConstants.SecondaryButtonStyleKey,
            ButtonType.Ghost => BionicButtonConstants.GhostButtonStyleKey,
            ButtonType.DestructivePrimary => BionicButtonConstants.DestructivePrimaryButtonStyleKey,
            ButtonType.DestructiveSecondary => BionicButtonConstants.DestructiveSecondaryButtonStyleKey,
            ButtonType.DestructiveGhost => BionicButtonConstants.DestructiveGhostButtonStyleKey,
            _ => BionicButtonConstants.PrimaryButtonStyleKey
        };

        if (Application.Current?.Resources.TryGetValue(styleKey, out var resource) == true &&
            resource is Style style)
        {
            Style = style;
        }

        // Define dimensions based on ButtonSize
        switch (Size)
        {
            case ButtonSize.Small:
                FontSize = BionicButtonConstants.SmallFontSize;
                HeightRequest = BionicButtonConstants.SmallHeightRequest;
                break;
            case ButtonSize.Medium:
                FontSize = BionicButtonConstants.MediumFontSize;
                HeightRequest = BionicButtonConstants.MediumHeightRequest;
                break;
            case ButtonSize.Large:
                FontSize = BionicButtonConstants.LargeFontSize;
                HeightRequest = BionicButtonConstants.LargeHeightRequest;
                break;
        }

        // Adjust border width based on button type and size
        if (Type == ButtonType.Secondary || Type == ButtonType.DestructiveSecondary)
        {
            BorderWidth = Size == ButtonSize.Large ? 2 : 1;
        }
    }
}

internal static class BionicButtonConstants
{
    internal static readonly int SmallFontSize = 14;
    internal static readonly int SmallHeightRequest = 40;
    internal static readonly int MediumFontSize = 16;
    internal static readonly int MediumHeightRequest = 44;
    internal static readonly int LargeFontSize = 18;
    internal static readonly int LargeHeightRequest = 56;

    internal static readonly string DestructiveLinksButtonStyleKey = "DestructiveLinksButton";
    internal static readonly string LinksButtonStyleKey = "LinksButton";

    internal static readonly string PrimaryButtonStyleKey = "PrimaryButton";
    internal static readonly string SecondaryButtonStyleKey = "SecondaryButton";
    internal static readonly string GhostButtonStyleKey = "GhostButton";
    internal static readonly string DestructivePrimaryButtonStyleKey = "DestructivePrimaryButton";
    internal static readonly string DestructiveSecondaryButtonStyleKey = "DestructiveSecondaryButton";
    internal static readonly string DestructiveGhostButtonStyleKey = "DestructiveGhostButton";
}

public class BionicLinkButton : Button
{
    public static readonly BindableProperty SizeProperty = BindableProperty.Create(
        nameof(Size),
        typeof(ButtonSize),
        typeof(BionicLinkButton),
        defaultValue: ButtonSize.Large,
        propertyChanged: OnStylePropertyChanged);

    public static readonly BindableProperty TypeProperty = BindableProperty.Create(
        nameof(Type),
        typeof(LinkButtonType),
        typeof(BionicLinkButton),
        defaultValue: LinkButtonType.Primary,
        propertyChanged: OnStylePropertyChanged);

    public ButtonSize Size
    {
        get => (ButtonSize)GetValue(SizeProperty);
        set => SetValue(SizeProperty, value);
    }

    public LinkButtonType Type
    {
        get => (LinkButtonType)GetValue(TypeProperty);
        set => SetValue(TypeProperty, value);
    }

    public BionicLinkButton()
    {
        ApplyButtonStyle();
    }

    private static void OnStylePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is BionicLinkButton button)
        {
            button.ApplyButtonStyle();
        }
    }

    private void ApplyButtonStyle()
    {
        var styleKey = Type == LinkButtonType.Destructive
            ? BionicButtonConstants.DestructiveLinksButtonStyleKey
            : BionicButtonConstants.LinksButtonStyleKey;

        if (Application.Current?.Resources.TryGetValue(styleKey, out var resource) == true &&
            resource is Style style)
        {
            Style = style;
        }

        switch (Size)
        {
            case ButtonSize.Small:
                FontSize = BionicButtonConstants.SmallFontSize;
                break;
            case ButtonSize.Medium:
                FontSize = BionicButtonConstants.MediumFontSize;
                break;
            case ButtonSize.Large:
                FontSize = BionicButtonConstants.LargeFontSize;
                break;
        }
    }
}
