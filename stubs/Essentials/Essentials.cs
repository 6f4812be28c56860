// Stand-in for Xamarin.Essentials' Android part: Browser prints a "Browser:" line, Connectivity
// reads the phone's network switch, DeviceDisplay gives the stand-in phone's screen.
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Net;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        // Nothing of this stand-in needs the activity.
        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1
    }

    public static class Browser
    {
        /// <summary>
        /// The launch mode is ignored and nothing is opened, whereas Xamarin.Essentials opens the
        /// address in a browser.
        /// </summary>
        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine("Browser: " + uri.AbsoluteUri);
            return Task.CompletedTask;
        }
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public static class Connectivity
    {
        /// <summary>
        /// Only Internet or None here, never the other values Xamarin.Essentials can report.
        /// </summary>
        public static NetworkAccess NetworkAccess => NetworkSwitch.Online ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public enum DisplayOrientation
    {
        Unknown = 0,
        Portrait = 1,
        Landscape = 2
    }

    public enum DisplayRotation
    {
        Unknown = 0,
        Rotation0 = 1,
        Rotation90 = 2,
        Rotation180 = 3,
        Rotation270 = 4
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation, DisplayRotation rotation)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
            Rotation = rotation;
        }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
        public DisplayOrientation Orientation { get; }
        public DisplayRotation Rotation { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1080, 1920, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
    }
}
