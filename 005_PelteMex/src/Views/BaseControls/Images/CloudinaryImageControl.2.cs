/*
 * Shows an image hosted on Cloudinary by building a delivery URL from a bound CloudinaryImage
 * model and handing it to the cached image view. When a model is assigned, it receives the
 * control's binding context if it has none, and the control subscribes to its SourceChanged event.
 * Each source change rebuilds the URL with a fill crop, the device pixel ratio and any height or
 * width the model sets. An old model is detached before the new one is wired up.
 */
using System;
using CloudinaryDotNet;
using FFImageLoading.Cache;
using FFImageLoading.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using PelteMex.Models.Views.Controls;

namespace PelteMex.Views.BaseControls.Images;

public class CloudinaryImageControl : CachedImageView
{
    public static readonly BindableProperty CloudinaryImageProperty =
        BindableProperty.Create(nameof(CloudinaryImage), typeof(CloudinaryImage), typeof(CloudinaryImageControl),
            propertyChanging: CloudinaryImageChanging, propertyChanged: CloudinaryImageChanged);

    public CloudinaryImage CloudinaryImage
    {
        get => (CloudinaryImage)GetValue(CloudinaryImageProperty);
        set => SetValue(CloudinaryImageProperty, value);
    }

    /// <summary>
    /// Runs before the new value is stored. The old model is unsubscribed and its context cleared,
    /// and the control records whether the new model borrows the control's context.
    /// </summary>
    static void CloudinaryImageChanging(BindableObject bindable, object oldValue, object newValue)
    {
        if (oldValue is CloudinaryImage oldImage)
        {
            CloudinaryImageControl control = (CloudinaryImageControl)bindable;

            oldImage.BindingContext = null;
            oldImage.SourceChanged -= control.CloudinaryImageSourceChanged;
        }

        if (newValue is CloudinaryImage newImage)
        {
            ((CloudinaryImageControl)bindable).inheritsBindingContext = newImage.BindingContext is null;
            if (newImage.BindingContext is null)
            {
                newImage.BindingContext = bindable.BindingContext;
            }
        }
    }

    static void CloudinaryImageChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (newValue is CloudinaryImage image)
        {
            CloudinaryImageControl control = (CloudinaryImageControl)bindable;
            image.SourceChanged += control.CloudinaryImageSourceChanged;

            // Pushes a URL at once only if Source was explicitly set. Otherwise the SourceChanged
            // event delivers it later.
            if (image.IsSet(CloudinaryImage.SourceProperty))
            {
                control.CloudinaryImageSourceChanged(control, EventArgs.Empty);
            }
        }
    }

    void CloudinaryImageSourceChanged(object sender, EventArgs e)
    {
        if (CloudinaryImage.Source is not null)
        {
            // The pixel ratio scales the requested size. For example, a density of 2 with Width
            // 100 asks Cloudinary for an image 200 pixels wide.
            var transform = new Transformation()
                .Dpr(DeviceDisplay.Current.MainDisplayInfo.Density)
                .Crop("fill");

            if (CloudinaryImage.Height is not null)
            {
                transform.Height(CloudinaryImage.Height.Value);
            }
            if (CloudinaryImage.Width is not null)
            {
                transform.Width(CloudinaryImage.Width.Value);
            }

            // https://cloudinary.com/documentation/image_optimization
            string url = new Url("dalreren-dam")
                .ResourceType("image")
                .Type("upload")
                .Source(CloudinaryImage.Source)
                .Transform(transform)
                .BuildUrl();

            Source = new UriImageSource
            {
                Uri = new Uri(url)
            };

            // Keeps any duration already set and fills in one day only when none is set.
            CacheDuration ??= TimeSpan.FromDays(1);
        }
        else
        {
            // A null source clears the displayed image instead of leaving the previous one.
            Source = null;
        }
    }

    /// <summary>
    /// True when the model's binding context came from this control, so later context changes are
    /// passed on to it.
    /// </summary>
    bool inheritsBindingContext;

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        // Covers an image assigned before the control received its binding context, and keeps
        // an image that took the control's context in step with later contexts.
        if (CloudinaryImage is not null && (CloudinaryImage.BindingContext is null || inheritsBindingContext))
        {
            inheritsBindingContext = true;
            CloudinaryImage.BindingContext = BindingContext;
        }
    }

    public CloudinaryImageControl()
    {
        Background = Colors.Transparent;
        // Caches images both in memory and on disk.
        CacheType = CacheType.All;
    }
}
