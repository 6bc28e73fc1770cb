/*
 * Displays a Cloudinary image: a CloudinaryImage object supplies the asset's Source and an
 * optional width and height, and the control builds a delivery URL scaled to the screen density
 * with fill cropping, then loads it through the cached image view. Replacing the CloudinaryImage
 * unhooks the old object's SourceChanged handler and hooks the new one, so later Source changes
 * rebuild the URL. A CloudinaryImage that has no binding context takes the control's context and
 * keeps following it as that context changes.
 */
using CloudinaryDotNet;
using FFImageLoading.Cache;
using FFImageLoading.Maui;

using PelteMex.Models.Views.Controls;

namespace PelteMex.Views.BaseControls.Images;

public class CloudinaryImageControl : CachedImageView
{
    public CloudinaryImageControl()
    {
        Background = Colors.Transparent;

        // Caches loaded images both in memory and on disk.
        CacheType = CacheType.All;
    }

    #region CloudinaryImage BindableProperty

    public CloudinaryImage CloudinaryImage
    {
        get => (CloudinaryImage)GetValue(CloudinaryImageProperty);
        set => SetValue(CloudinaryImageProperty, value);
    }

    public static readonly BindableProperty CloudinaryImageProperty = BindableProperty.Create(nameof(CloudinaryImage), typeof(CloudinaryImage), typeof(CloudinaryImageControl), propertyChanging: CloudinaryImageChanging, propertyChanged: CloudinaryImageChanged, defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// Runs before the new value is stored. The old image is detached and its context cleared, and
    /// the flag records whether the new image arrived without a context of its own.
    /// </summary>
    private static void CloudinaryImageChanging(BindableObject bindable, object oldValue, object newValue)
    {
        if (oldValue is CloudinaryImage oldCi)
        {
            CloudinaryImageControl ciControl = (CloudinaryImageControl)bindable;
            oldCi.BindingContext = null;
            oldCi.SourceChanged -= ciControl.CloudinaryImageSourceChanged;
        }

        if (newValue is CloudinaryImage newCi)
        {
            ((CloudinaryImageControl)bindable).inheritsBindingContext = newCi.BindingContext is null;
            if (newCi.BindingContext is null)
            {
                newCi.BindingContext = bindable.BindingContext;
            }
        }
    }

    /// <summary>
    /// Runs after the value is stored, so the handler reads the new image. If Source is already
    /// set, the URL is built right away instead of waiting for a change event.
    /// </summary>
    private static void CloudinaryImageChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (newValue is CloudinaryImage ci)
        {
            CloudinaryImageControl ciControl = (CloudinaryImageControl)bindable;
            ci.SourceChanged += ciControl.CloudinaryImageSourceChanged;
            if (ci.IsSet(CloudinaryImage.SourceProperty))
            {
                ciControl.CloudinaryImageSourceChanged(ciControl, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A null Source clears the image. For example, on a display with density 3 and an image with
    /// Height 100, the transformation asks for dpr 3, fill crop and height 100.
    /// </summary>
    private void CloudinaryImageSourceChanged(object sender, EventArgs e)
    {
        if (CloudinaryImage.Source is not null)
        {
            Transformation ciTrans1 = new Transformation();
            Transformation ciTrans2;
            DisplayInfo main = DeviceDisplay.Current.MainDisplayInfo;
            ciTrans2 = ciTrans1.Dpr(main.Density).Crop("fill");

            if (CloudinaryImage.Height.HasValue)
            {
                ciTrans2.Height(CloudinaryImage.Height.Value);
            }

            if (CloudinaryImage.Width.HasValue)
            {
                ciTrans2.Width(CloudinaryImage.Width.Value);
            }

            // The URL refers to an uploaded image resource, uses Source as the asset's identifier
            // and applies the transformation above.
            Url ciUrl1 = new Url("your-cloud-name");
            Url ciUrl2 = ciUrl1.ResourceType("image");
            Url ciUrl3 = ciUrl2.Type("upload");
            Url ciUrl4 = ciUrl3.Source(CloudinaryImage.Source);
            Url ciUrl5 = ciUrl4.Transform(ciTrans2);
            string ciUrl = ciUrl5.BuildUrl();
            Source = ImageSource.FromUri(new Uri(ciUrl));
            // The one-day lifetime is applied only when none was set, so a duration already on the
            // control is kept.
            if (CacheDuration is null)
            {
                CacheDuration = TimeSpan.FromDays(1);
            }
        }
        else
        {
            Source = null;
        }
    }

    /// <summary>
    /// True while the current image takes its context from the control rather than holding its own.
    /// </summary>
    bool inheritsBindingContext;

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        // An image that took the control's context follows later contexts too.
        if (CloudinaryImage is not null && (CloudinaryImage.BindingContext is null || inheritsBindingContext))
        {
            inheritsBindingContext = true;
            CloudinaryImage.BindingContext = BindingContext;
        }
    }
}
#endregion
