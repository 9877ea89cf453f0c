// Stand-in for the Android host: graphics, connectivity, logging, units, media (a blank recording)
// and the Geolocator plug-in (the device's position as the shell sets it).
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AndroidHost;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly string name;

        internal Color(string name)
        {
            this.name = name;
        }

        public override string ToString() => "@color/" + name;
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int length)
        {
            ByteCount = length;
        }

        public int ByteCount { get; }
    }

    public static class BitmapFactory
    {
        /// <summary>Decodes PNG, JPEG and GIF data; anything else gives null, as on Android.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            if (data == null || length < 4)
                return null;
            bool png = data[offset] == 0x89 && data[offset + 1] == 'P' && data[offset + 2] == 'N' && data[offset + 3] == 'G';
            bool jpeg = data[offset] == 0xFF && data[offset + 1] == 0xD8;
            bool gif = data[offset] == 'G' && data[offset + 1] == 'I' && data[offset + 2] == 'F';
            return png || jpeg || gif ? new Bitmap(length) : null;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal string Source { get; set; }

        public override string ToString() => Source ?? "drawable";
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
            Source = "bitmap " + bitmap.ByteCount + " bytes";
        }

        public Bitmap Bitmap { get; }
    }
}

namespace Android.Net
{
    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => Device.Network;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Device.Network ? new NetworkInfo() : null;
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);

        public static int Info(string tag, string msg) => Write("I", tag, msg);

        private static int Write(string level, string tag, string msg)
        {
            Console.Error.WriteLine(level + "/" + tag + ": " + msg);
            return 0;
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; } = 1;
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            return unit == ComplexUnitType.Dip ? value * metrics.Density : value;
        }
    }
}

namespace Android.Media
{
    public enum AudioSource
    {
        Mic = 1,
    }

    public enum OutputFormat
    {
        AmrNb = 3,
    }

    public enum AudioEncoder
    {
        AmrNb = 1,
    }

    public class MediaRecorder : Java.Lang.Object
    {
        private string file;
        private bool recording;

        public void SetAudioSource(AudioSource source)
        {
        }

        public void SetOutputFormat(OutputFormat format)
        {
        }

        public void SetAudioEncoder(AudioEncoder encoder)
        {
        }

        public void SetOutputFile(string path) => file = path;

        public void Prepare()
        {
            if (file == null)
                throw new InvalidOperationException("prepare() called before setOutputFile()");
        }

        /// <summary>Starts recording: the output file is created (a blank AMR recording).</summary>
        public void Start()
        {
            // Only the AMR file header is written and no sound is captured; the source, format and
            // encoder setters above are ignored.
            File.WriteAllBytes(file, System.Text.Encoding.ASCII.GetBytes("#!AMR\n"));
            recording = true;
        }

        public void Stop()
        {
            if (!recording)
                throw new InvalidOperationException("stop() called in an invalid state");
            recording = false;
        }

        public void Reset() => (file, recording) = (null, false);

        public void Release()
        {
        }
    }

    public class MediaPlayer : Java.Lang.Object
    {
        private string source;

        public event EventHandler Completion;

        public void SetDataSource(string path) => source = path;

        public void Prepare()
        {
            if (!File.Exists(source))
                throw new IOException("Prepare failed.: status=0x1");
        }

        /// <summary>Plays the (blank) recording, which completes at once.</summary>
        public void Start()
        {
            // Nothing is played: Completion is posted at once, where Android raises it only when
            // playback reaches the end.
            Device.Post(() => Completion?.Invoke(this, EventArgs.Empty));
        }

        public void Reset() => source = null;

        public void Release()
        {
        }
    }
}

namespace Plugin.Geolocator
{
    public class Position
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public override string ToString() => FormattableString.Invariant($"{Latitude},{Longitude}");
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }

        bool IsGeolocationEnabled { get; }

        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }

    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new DeviceGeolocator();

        private class DeviceGeolocator : IGeolocator
        {
            public double DesiredAccuracy { get; set; }

            public bool IsGeolocationEnabled => Device.Position != null;

            public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
            {
                // The timeout, token, heading flag and DesiredAccuracy are ignored, and the task
                // completes at once from the position the shell has set.
                var p = Device.Position ?? throw new InvalidOperationException("Geolocation is off");
                return Task.FromResult(new Position { Latitude = p[0], Longitude = p[1] });
            }
        }
    }
}
