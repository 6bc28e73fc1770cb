// Stand-in for FFImageLoading.Maui (package not served here): CachedImageView is an Image whose
// remote sources are cached (memory and disk by MAUI's UriImageSource cache) for CacheDuration,
// or not cached when CacheType is None; UseFFImageLoading hooks it into the app builder.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace FFImageLoading.Cache
{
    public enum CacheType { None, All }
}

namespace FFImageLoading.Maui
{
    using FFImageLoading.Cache;

    public class CachedImageView : Image
    {
        public static readonly BindableProperty CacheTypeProperty = BindableProperty.Create(nameof(CacheType), typeof(CacheType), typeof(CachedImageView), FFImageLoading.Cache.CacheType.All,
            propertyChanged: (b, _, _) => ((CachedImageView)b).ApplyCache());

        public static readonly BindableProperty CacheDurationProperty = BindableProperty.Create(nameof(CacheDuration), typeof(TimeSpan?), typeof(CachedImageView),
            propertyChanged: (b, _, _) => ((CachedImageView)b).ApplyCache());

        public CacheType CacheType
        {
            get => (CacheType)GetValue(CacheTypeProperty);
            set => SetValue(CacheTypeProperty, value);
        }

        public TimeSpan? CacheDuration
        {
            get => (TimeSpan?)GetValue(CacheDurationProperty);
            set => SetValue(CacheDurationProperty, value);
        }

        protected override void OnPropertyChanged(string? propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == SourceProperty.PropertyName)
                ApplyCache();
        }

        private void ApplyCache()
        {
            if (Source is not UriImageSource uriSource)
                return;
            uriSource.CachingEnabled = CacheType != FFImageLoading.Cache.CacheType.None;
            if (CacheDuration is { } duration)
                uriSource.CacheValidity = duration;
        }
    }

    public static class MauiAppBuilderExtensions
    {
        /// <summary>Cached images are plain MAUI images here, so the builder needs no extra handler.</summary>
        public static MauiAppBuilder UseFFImageLoading(this MauiAppBuilder builder) => builder;
    }
}
