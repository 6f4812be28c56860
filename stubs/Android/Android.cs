// Stand-in for the parts of Mono.Android that the Android head calls. The stand-in phone
// (stubs/Device) drives the activity lifecycle and the network switch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Android.Content
{
    public class Context
    {
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.OS;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Empty in this stub, whereas Android's default finishes the activity.
        /// </summary>
        public virtual void OnBackPressed()
        {
        }

        internal void PerformCreate() => OnCreate(null);
        internal virtual void PerformStart() { }
        internal virtual void PerformStop() { }
        internal virtual void PerformDestroy() { }
    }

    public static class Application
    {
        public static Context Context { get; } = new Context();
    }
}

namespace Android.OS
{
    public sealed class Bundle
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void PutString(string key, string value) => values[key] = value;

        public override string ToString() => string.Join(", ", values.Select(pair => pair.Key + "=" + pair.Value));
    }
}

namespace Android.Net
{
    // The phone's network switch: set by the stand-in phone, read by Connectivity and the web view.
    public static class NetworkSwitch
    {
        public static bool Online { get; set; } = true;
    }
}

namespace Android.Views
{
    public class View
    {
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
    }

    public class ViewGroup : View
    {
        public class LayoutParams
        {
            public const int WrapContent = -2;

            /// <summary>
            /// Width and height are dropped here, whereas Android keeps them on the layout
            /// parameters.
            /// </summary>
            public LayoutParams(int width, int height)
            {
            }
        }
    }
}

namespace Android.Widget
{
    using Android.Content;
    using Android.Views;

    public class LinearLayout : ViewGroup
    {
        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public enum ToastLength
    {
        Short,
        Long
    }

    public sealed class Toast
    {
        readonly string text;

        Toast(string text) => this.text = text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Console.WriteLine("Toast: " + text);
    }
}

namespace Android.Webkit
{
    public interface IValueCallback
    {
    }

    public sealed class CookieManager
    {
        public static CookieManager Instance { get; } = new CookieManager();

        // The cookies that the web view stand-in sends and keeps.
        internal CookieContainer Cookies { get; } = new CookieContainer();

        /// <summary>
        /// The callback is ignored and each cookie is expired at once, unlike Android, which
        /// removes cookies asynchronously and then reports to the callback.
        /// </summary>
        public void RemoveAllCookies(IValueCallback callback)
        {
            foreach (Cookie cookie in Cookies.GetAllCookies())
                cookie.Expired = true;
            Console.WriteLine("CookieManager: all cookies removed");
        }
    }
}
