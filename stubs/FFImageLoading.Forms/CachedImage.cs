// Stand-in for the FFImageLoading.Forms plug-in: an Image with the caching settings the splash page sets.
using FFImageLoading.Cache;
using Xamarin.Forms;

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory
    }
}

namespace FFImageLoading.Forms
{
    /// <summary>
    /// CacheType and LoadingDelay are only stored here and nothing reads them, unlike the plug-in,
    /// which applies its caching and loading delay when it loads the image.
    /// </summary>
    public class CachedImage : Image
    {
        public static readonly BindableProperty CacheTypeProperty =
            BindableProperty.Create(nameof(CacheType), typeof(CacheType), typeof(CachedImage), CacheType.Memory);

        public static readonly BindableProperty LoadingDelayProperty =
            BindableProperty.Create(nameof(LoadingDelay), typeof(int), typeof(CachedImage), 0);

        public CacheType CacheType
        {
            get { return (CacheType)GetValue(CacheTypeProperty); }
            set { SetValue(CacheTypeProperty, value); }
        }

        public int LoadingDelay
        {
            get { return (int)GetValue(LoadingDelayProperty); }
            set { SetValue(LoadingDelayProperty, value); }
        }
    }
}
