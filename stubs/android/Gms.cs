// Stand-in for Google Play services: availability, GCM (instance id, pub/sub, listener services)
// and Maps (map fragment, markers, camera, info windows). Nothing talks to Google.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using AndroidHost;

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    public static class GooglePlayServicesUtil
    {
        /// <summary>
        /// Always reports success and never looks at the device, whereas the real call reports
        /// missing or outdated services.
        /// </summary>
        public static int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;

        public static bool IsUserRecoverableError(int errorCode) => false;

        public static string GetErrorString(int errorCode) => "Google Play services error " + errorCode;
    }
}

namespace Android.Gms.Gcm
{
    public static class GoogleCloudMessaging
    {
        public const string InstanceIdScope = "GCM";
    }

    public class GcmPubSub : Java.Lang.Object
    {
        public static GcmPubSub GetInstance(Context context) => new GcmPubSub();

        public void Subscribe(string registrationToken, string topic, Bundle extras)
        {
            // Only the topic is recorded; the token and extras are ignored and nothing goes over
            // the network.
            lock (Device.Topics)
                if (!Device.Topics.Contains(topic))
                    Device.Topics.Add(topic);
        }
    }

    public abstract class GcmListenerService : Android.App.Service
    {
        public virtual void OnMessageReceived(string from, Bundle data)
        {
        }
    }
}

namespace Android.Gms.Gcm.Iid
{
    public class InstanceID : Java.Lang.Object
    {
        public static InstanceID GetInstance(Context context) => new InstanceID();

        /// <summary>The token made for this install.</summary>
        public string GetToken(string authorizedEntity, string scope, Bundle options) => Device.Token;
    }

    public abstract class InstanceIDListenerService : Android.App.Service
    {
        public virtual void OnTokenRefresh()
        {
        }
    }
}

namespace Android.Gms.Maps
{
    using Android.Gms.Maps.Model;

    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class MapFragment : Android.App.Fragment
    {
        public GoogleMap Map { get; } = new GoogleMap();

        public override string ToString() => "map " + Map;
    }

    public class UiSettings : Java.Lang.Object
    {
        public bool ZoomControlsEnabled { get; set; }

        public bool CompassEnabled { get; set; }
    }

    public class CameraUpdate : Java.Lang.Object
    {
        internal CameraPosition Position;
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewCameraPosition(CameraPosition position) => new CameraUpdate { Position = position };
    }

    public class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNormal = 1;

        public readonly List<Marker> Markers = new List<Marker>();

        public int MapType { get; set; }

        public UiSettings UiSettings { get; } = new UiSettings();

        public CameraPosition Camera { get; private set; }

        public IInfoWindowAdapter InfoWindowAdapter { get; private set; }

        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;

        public interface IInfoWindowAdapter
        {
            Android.Views.View GetInfoContents(Marker marker);

            Android.Views.View GetInfoWindow(Marker marker);
        }

        public class InfoWindowClickEventArgs : EventArgs
        {
            public InfoWindowClickEventArgs(Marker marker)
            {
                Marker = marker;
            }

            public Marker Marker { get; }
        }

        public void MoveCamera(CameraUpdate update) => Camera = update.Position;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(options);
            Markers.Add(marker);
            return marker;
        }

        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) => InfoWindowAdapter = adapter;

        /// <summary>A tap on a marker's info window.</summary>
        public void ClickInfoWindow(Marker marker) => InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(marker));

        public override string ToString() => "camera=" + Camera + " markers=[" + string.Join(", ", Markers) + "]";
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override string ToString() => FormattableString.Invariant($"({Latitude}, {Longitude})");
    }

    public class CameraPosition : Java.Lang.Object
    {
        public LatLng Target { get; private set; }

        public float Zoom { get; private set; }

        public float Tilt { get; private set; }

        public override string ToString() => Target + " zoom " + Zoom;

        public class Builder : Java.Lang.Object
        {
            private readonly CameraPosition p = new CameraPosition();

            public Builder Target(LatLng location)
            {
                p.Target = location;
                return this;
            }

            public Builder Zoom(float zoom)
            {
                p.Zoom = zoom;
                return this;
            }

            public Builder Tilt(float tilt)
            {
                p.Tilt = tilt;
                return this;
            }

            /// <summary>
            /// Build hands back the builder's own object, so a later Target, Zoom or Tilt on the
            /// same builder also changes a position already built. The real CameraPosition is
            /// immutable.
            /// </summary>
            public CameraPosition Build() => p;
        }
    }

    public class BitmapDescriptor : Java.Lang.Object
    {
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor();
    }

    public class MarkerOptions : Java.Lang.Object
    {
        internal LatLng Position;
        internal string Title;
        internal string Snippet;

        public MarkerOptions SetPosition(LatLng position)
        {
            Position = position;
            return this;
        }

        public MarkerOptions SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public MarkerOptions SetSnippet(string snippet)
        {
            Snippet = snippet;
            return this;
        }

        /// <summary>
        /// The icon is dropped, so markers keep no icon here, unlike the real MarkerOptions icon
        /// setter.
        /// </summary>
        public MarkerOptions InvokeIcon(BitmapDescriptor icon) => this;
    }

    public class Marker : Java.Lang.Object
    {
        internal Marker(MarkerOptions options)
        {
            Position = options.Position;
            Title = options.Title;
            Snippet = options.Snippet;
        }

        public LatLng Position { get; }

        public string Title { get; }

        public string Snippet { get; }

        public override string ToString() => Title + " " + Position;
    }
}
