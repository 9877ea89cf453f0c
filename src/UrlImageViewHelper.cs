/*
 * Sets an ImageView's image from a URL. Every SetUrlDrawable overload forwards to Load. Load
 * serves a cached drawable that is younger than the cache duration at once. Otherwise it shows the
 * default, records the URL as the view's pending request, and downloads on a background thread.
 * The decoded drawable is cached and, back on the UI thread, set only if the view still waits for
 * that URL. The cache and pendingViews are static and shared by all views. The optional callback
 * hears of cached hits (true) and finished downloads (false).
 */
using System;
using System.Net.Http;
using System.Threading;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;

namespace solnoTra
{
    /// <summary>
    /// Loads an image from a URL into an ImageView: the default shows at once, the download runs on
    /// a worker thread, and the decoded drawable is kept in a memory cache (no disk cache) so the
    /// same URL is not downloaded again while its entry is younger than cacheDurationMs.
    /// </summary>
    public static class UrlImageViewHelper
    {
        /// <summary>
        /// Three days in milliseconds: 3 × 24 × 60 × 60 × 1000 = 259,200,000; the L keeps the
        /// product in long.
        /// </summary>
        public const long CACHE_DURATION_THREE_DAYS = 3L * 24 * 60 * 60 * 1000;

        private const string LogTag = "UrlImageViewHelper";

        /// <summary>
        /// One client serves all downloads; a request that takes longer than 30 seconds throws and
        /// ends in the download's catch.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>
        /// Keyed by the exact URL string, so one image reached through two different URLs is
        /// downloaded and kept twice.
        /// </summary>
        private static SoftReferenceHashTable<string, CachedDrawable> cache = new SoftReferenceHashTable<string, CachedDrawable>();

        /// <summary>
        /// The latest URL asked for each view that is still loading; a download that finishes for an
        /// older URL is not set on the view.
        /// </summary>
        private static HashTable<ImageView, string> pendingViews = new HashTable<ImageView, string>();

        private class CachedDrawable
        {
            public readonly Drawable Drawable;
            /// <summary>
            /// Set in UTC when the entry is made, so age checks are not shifted by time zone or
            /// daylight changes.
            /// </summary>
            public readonly DateTime Loaded;

            public CachedDrawable(Drawable drawable)
            {
                Drawable = drawable;
                Loaded = DateTime.UtcNow;
            }
        }

        public static void SetUrlDrawable(ImageView imageView, string url, int defaultResource)
        {
            Load(imageView, url, defaultResource, null, CACHE_DURATION_THREE_DAYS, null);
        }

        public static void SetUrlDrawable(ImageView imageView, string url)
        {
            Load(imageView, url, 0, null, CACHE_DURATION_THREE_DAYS, null);
        }

        public static void SetUrlDrawable(ImageView imageView, string url, Drawable defaultDrawable)
        {
            Load(imageView, url, 0, defaultDrawable, CACHE_DURATION_THREE_DAYS, null);
        }

        public static void SetUrlDrawable(ImageView imageView, string url, int defaultResource, long cacheDurationMs)
        {
            Load(imageView, url, defaultResource, null, cacheDurationMs, null);
        }

        public static void SetUrlDrawable(ImageView imageView, string url, Drawable defaultDrawable, long cacheDurationMs)
        {
            Load(imageView, url, 0, defaultDrawable, cacheDurationMs, null);
        }

        public static void SetUrlDrawable(ImageView imageView, string url, IUrlImageViewCallback callback)
        {
            Load(imageView, url, 0, null, CACHE_DURATION_THREE_DAYS, callback);
        }

        public static void SetUrlDrawable(ImageView imageView, string url, Drawable defaultDrawable, IUrlImageViewCallback callback)
        {
            Load(imageView, url, 0, defaultDrawable, CACHE_DURATION_THREE_DAYS, callback);
        }

        public static void SetUrlDrawable(ImageView imageView, string url, int defaultResource, long cacheDurationMs, IUrlImageViewCallback callback)
        {
            Load(imageView, url, defaultResource, null, cacheDurationMs, callback);
        }

        public static void SetUrlDrawable(ImageView imageView, string url, Drawable defaultDrawable, long cacheDurationMs, IUrlImageViewCallback callback)
        {
            Load(imageView, url, 0, defaultDrawable, cacheDurationMs, callback);
        }

        /// <summary>
        /// A default resource id of 0 means none: the default drawable (possibly null) is set instead.
        /// </summary>
        private static void Load(ImageView imageView, string url, int defaultResource, Drawable defaultDrawable, long cacheDurationMs, IUrlImageViewCallback callback)
        {
            if (imageView == null)
            {
                return;
            }

            // Clearing the pending entry keeps a download still running for this view from
            // replacing the default when it finishes.
            if (string.IsNullOrEmpty(url))
            {
                pendingViews.Remove(imageView);
                SetDefault(imageView, defaultResource, defaultDrawable);
                return;
            }

            var cached = cache.Get(url);
            // Age is measured against the caller's duration: an entry 4 days old is fresh for a
            // 7-day duration but stale for the three-day default. A stale entry is replaced only
            // if the new download succeeds.
            if (cached != null && (DateTime.UtcNow - cached.Loaded).TotalMilliseconds < cacheDurationMs)
            {
                // A cache hit also drops any earlier download still pending for this view, so that
                // download cannot overwrite the hit.
                pendingViews.Remove(imageView);
                imageView.SetImageDrawable(cached.Drawable);
                if (callback != null)
                {
                    callback.OnLoaded(imageView, cached.Drawable, url, true);
                }
                return;
            }

            SetDefault(imageView, defaultResource, defaultDrawable);
            // Overwrites any earlier URL recorded for this view, which makes the earlier
            // download's result be ignored.
            pendingViews.Put(imageView, url);

            // Read here on the calling thread, for the resources the BitmapDrawable is built with.
            var context = imageView.Context;
            var thread = new Thread(() =>
            {
                Drawable drawable = null;
                try
                {
                    // The async call is waited on synchronously, which blocks only this worker
                    // thread.
                    byte[] bytes = httpClient.GetByteArrayAsync(url).GetAwaiter().GetResult();
                    var bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
                    if (bitmap != null)
                    {
                        drawable = new BitmapDrawable(context.Resources, bitmap);
                        // Cached even if the view has since asked for another URL, so later
                        // requests for this URL hit the cache.
                        cache.Put(url, new CachedDrawable(drawable));
                    }
                    else
                    {
                        Android.Util.Log.Debug(LogTag, "No se pudo decodificar la imagen " + url);
                    }
                }
                catch (Exception ex)
                {
                    // 404s and connection errors end here; the view keeps its default.
                    Android.Util.Log.Debug(LogTag, "Error descargando " + url + ": " + ex.Message);
                }

                RunOnUi(imageView, () =>
                {
                    // Another URL was asked for this view meanwhile: leave the view to that request.
                    if (pendingViews.Get(imageView) != url)
                    {
                        return;
                    }
                    pendingViews.Remove(imageView);

                    // A failed download still clears the pending entry, but the view keeps its
                    // default and the callback is not called.
                    if (drawable == null)
                    {
                        return;
                    }
                    imageView.SetImageDrawable(drawable);
                    if (callback != null)
                    {
                        callback.OnLoaded(imageView, drawable, url, false);
                    }
                });
            });
            // A background thread does not keep the process alive while a download is still
            // running.
            thread.IsBackground = true;
            thread.Start();
        }

        private static void SetDefault(ImageView imageView, int defaultResource, Drawable defaultDrawable)
        {
            if (defaultResource != 0)
            {
                imageView.SetImageResource(defaultResource);
            }
            else
            {
                imageView.SetImageDrawable(defaultDrawable);
            }
        }

        private static void RunOnUi(ImageView imageView, Action action)
        {
            // When the view's Context is not an Activity, the action is posted to the view's own
            // message queue instead.
            var activity = imageView.Context as Activity;
            if (activity != null)
            {
                activity.RunOnUiThread(action);
            }
            else
            {
                imageView.Post(action);
            }
        }
    }
}
