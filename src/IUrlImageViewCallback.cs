using Android.Graphics.Drawables;
using Android.Widget;

namespace solnoTra
{
    /// <summary>
    /// Told by UrlImageViewHelper once a URL's drawable has been set on the view.
    /// </summary>
    public interface IUrlImageViewCallback
    {
        void OnLoaded(ImageView imageView, Drawable loadedDrawable, string url, bool loadedFromCache);
    }
}
