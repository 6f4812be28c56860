// Stand-in for Firebase Analytics (Firebase.Analytics): prints each logged event with its parameters.
using System;
using Android.Content;
using Android.OS;

namespace Firebase.Analytics
{
    public sealed class FirebaseAnalytics
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

        public static FirebaseAnalytics GetInstance(Context context) => instance;

        public void LogEvent(string name, Bundle parameters) => Console.WriteLine("Firebase: " + name + " " + parameters);
    }
}
