/*
 * Sends app events to Firebase Analytics. The one- and three-argument overloads both end in the
 * dictionary overload. That overload copies each pair into an Android Bundle of strings and logs
 * the event under the application context. With no parameters the bundle stays null, and the event
 * is logged without one.
 */
using System.Collections.Generic;
using Android.OS;
using Firebase.Analytics;
using Obvevik.Droid.Firebase;
using Xamarin.Forms;

[assembly : Dependency(typeof(Firebase_Android))]
namespace Obvevik.Droid.Firebase
{
    /// <summary>
    /// Registered with the Xamarin.Forms DependencyService by the assembly attribute above, so
    /// async_FirebaseEvent reaches Firebase Analytics through IFirebaseAnalytics.
    /// </summary>
    public class Firebase_Android : IFirebaseAnalytics
    {
        public void SendEvent(string eventId)
        {
            SendEvent(eventId, null);
        }
        public void SendEvent(string eventId, string paramName, string value)
        {
            // A null paramName throws here, since Dictionary keys can't be null.
            SendEvent(eventId, new Dictionary<string, string> { { paramName, value } });
        }
        public void SendEvent(string eventId, IDictionary<string, string> parameters)
        {
            Bundle bundle = null;
            if (parameters != null)
            {
                bundle = new Bundle();
                foreach (var parameter in parameters)
                {
                    bundle.PutString(parameter.Key, parameter.Value);
                }
            }
            FirebaseAnalytics.GetInstance(Android.App.Application.Context).LogEvent(eventId, bundle);
        }
    }
}
