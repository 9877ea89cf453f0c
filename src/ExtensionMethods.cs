using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;

namespace solnoTra
{
    /// <summary>
    /// Extension wrappers that let an ImageView call the UrlImageViewHelper loaders as instance
    /// methods. Each overload passes its arguments through unchanged, so defaults, caching and
    /// callbacks are whatever the helper does.
    /// </summary>
    public static class ExtensionMethods
    {
        /**
         * Demand load the image from the given url.
         * @param imageView The image view to set the url drawable into.
         * @param url The fully qualified url to the image being loaded.
         * @param defaultResource If the image isn't in the cache, use this default resource id instead.
         */
        public static void SetUrlDrawable(this ImageView imageView, string url, int defaultResource)
        {
            // The default resource is shown until the image from the URL replaces it.
            UrlImageViewHelper.SetUrlDrawable(imageView, url, defaultResource);
        }

        /**
         * Demand load the image from the given url.
         * @param imageView The image view to set the url drawable into.
         * @param url The fully qualified url to the image being loaded.
         */
        public static void SetUrlDrawable(this ImageView imageView, string url)
        {
            UrlImageViewHelper.SetUrlDrawable(imageView, url);
        }

        /**
         * Demand load the image from the given url.
         * @param imageView The image view to set the url drawable into.
         * @param url The fully qualified url to the image being loaded.
         * @param defaultDrawable If the image isn't in the cache, use this default drawable instead.
         */
        public static void SetUrlDrawable(this ImageView imageView, string url, Drawable defaultDrawable)
        {
            UrlImageViewHelper.SetUrlDrawable(imageView, url, defaultDrawable);
        }

        /**
         * Demand load the image from the given url.
         * @param imageView The image view to set the url drawable into.
         * @param url The fully qualified url to the image being loaded.
         * @param defaultResource If the image isn't in the cache, use this default resource id instead.
         * @param cacheDurationMs Duration in milliseconds to keep file in cache
         */
        public static void SetUrlDrawable(this ImageView imageView, string url, int defaultResource, long cacheDurationMs)
        {
            UrlImageViewHelper.SetUrlDrawable(imageView, url, defaultResource, cacheDurationMs);
        }

        /**
         * Demand load the image from the given url.
         * @param imageView The image view to set the url drawable into.
         * @param url The fully qualified url to the image being loaded.
         * @param defaultDrawable If the image isn't in the cache, use this default drawable instead.
         * @param cacheDurationMs Duration in milliseconds to keep file in cache
         */
        public static void SetUrlDrawable(this ImageView imageView, string url, Drawable defaultDrawable, long cacheDurationMs)
        {
            UrlImageViewHelper.SetUrlDrawable(imageView, url, defaultDrawable, cacheDurationMs);
        }

        /**
         * Demand load the image from the given url.
         * @param imageView The image view to set the url drawable into.
         * @param url The fully qualified url to the image being loaded.
         * @param callback Callback to invoke when the drawable is loaded.
         */
        public static void SetUrlDrawable(this ImageView imageView, string url, IUrlImageViewCallback callback)
        {
            UrlImageViewHelper.SetUrlDrawable(imageView, url, callback);
        }

        /**
         * Demand load the image from the given url.
         * @param imageView The image view to set the url drawable into.
         * @param url The fully qualified url to the image being loaded.
         * @param callback Callback to invoke when the drawable is loaded.
         */
        public static void SetUrlDrawable(this ImageView imageView, string url, Drawable defaultDrawable, IUrlImageViewCallback callback)
        {
            UrlImageViewHelper.SetUrlDrawable(imageView, url, defaultDrawable, callback);
        }

        /// <summary>
        /// This combines a default resource and a cache lifetime in milliseconds with a callback
        /// that runs once the drawable is loaded.
        /// </summary>
        public static void SetUrlDrawable(this ImageView imageView, string url, int defaultResource, long cacheDurationMs, IUrlImageViewCallback callback)
        {
            UrlImageViewHelper.SetUrlDrawable(imageView, url, defaultResource, cacheDurationMs, callback);
        }

        /// <summary>
        /// This is the same as the overload above, but the default is a Drawable instance instead
        /// of a resource id.
        /// </summary>
        public static void SetUrlDrawable(this ImageView imageView, string url, Drawable defaultDrawable, long cacheDurationMs, IUrlImageViewCallback callback)
        {
            UrlImageViewHelper.SetUrlDrawable(imageView, url, defaultDrawable, cacheDurationMs, callback);
        }
    }
}
