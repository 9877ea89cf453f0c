/*
 * Builds the Google Maps info window for a marker. GetInfoWindow returns null, so the map keeps
 * its default frame and asks GetInfoContents for the inner view. GetInfoContents inflates the
 * MapPopup layout and copies the marker's title and snippet into it.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;

namespace solnoTra
{
    public class CustomMarkerPopupAdapter : Java.Lang.Object, GoogleMap.IInfoWindowAdapter
    {
        LayoutInflater _layoutInflater = null;

        public CustomMarkerPopupAdapter(LayoutInflater inflater)
        {
            _layoutInflater = inflater;
        }

        public Android.Views.View GetInfoWindow(Marker marker)
        {
            return null;
        }

        public Android.Views.View GetInfoContents(Marker marker)
        {
            var customPopup = _layoutInflater.Inflate(Resource.Layout.MapPopup, null);

            var popupTitle = customPopup.FindViewById<TextView>(Resource.Id.popup_title);
            // Each text view is filled only if the layout contains its id, so a layout without one
            // of them still shows the other.
            if (popupTitle != null)
            {
                popupTitle.Text = marker.Title;
            }

            var popupSnippet = customPopup.FindViewById<TextView>(Resource.Id.popup_snippet);
            if (popupSnippet != null)
            {
                popupSnippet.Text = marker.Snippet;
            }

            return customPopup;
        }
    }
}
