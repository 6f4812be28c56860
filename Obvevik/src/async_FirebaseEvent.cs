/*
 * Fire-and-forget wrapper around the platform IFirebaseAnalytics service obtained from
 * DependencyService. Each overload is async void, runs its work on a thread-pool task and swallows
 * every exception, so callers return immediately and never see a failure. A missing service turns
 * the event into a no-op. The key/value overloads build a dictionary from the pairs and cut the
 * last value to at most 100 characters.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using System;
using System.Collections.Generic;

namespace Obvevik
{
    class async_FirebaseEvent
    {
        public async void SendEvent(string eventId)
        {
            try {
                
            await Task.Run(() =>{
                try {
                    DependencyService.Get<IFirebaseAnalytics>()?.SendEvent(eventId);
                } catch {}
            }).ConfigureAwait(false);
            } catch { }
        }
        public async void SendEvent(string eventId, string paramName, string value)
        {
            try {
                await Task.Run(() => {
                    try {
                        DependencyService.Get<IFirebaseAnalytics>()?.SendEvent(eventId, paramName,value);
                    } catch { }
                }).ConfigureAwait(false);
            } catch {}
        }
        public async void SendEvent(string eventId, IDictionary<string, string> parameters)
        {
            try {
                await Task.Run(() => {
                    try {
                        DependencyService.Get<IFirebaseAnalytics>()?.SendEvent(eventId, parameters);
                    } catch { }
                }).ConfigureAwait(false);
            } catch { }
        }
        public async void SendEvent(string eventId, string key1, string val1, string key2, string val2, string key3, string val3)
        {
            try {
                await Task.Run(() => {
                    try {
                        try {
                            // Values of 100 or more characters keep only their first 100. Shorter
                            // ones make Substring throw, and the empty catch leaves them whole. A
                            // null val3 also lands there and is stored as null.
                            val3 = val3.Substring(0, 100);
        }
        catch { }
                        IFirebaseAnalytics analytics = DependencyService.Get<IFirebaseAnalytics>();
                        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
                        // A duplicate or null key makes Add throw, and the outer catch silently
                        // drops the whole event.
                        keyValuePairs.Add(key1, val1);
                        keyValuePairs.Add(key2, val2);
                        keyValuePairs.Add(key3, val3);
                        // The null check comes after the dictionary is built, so a missing service
                        // simply discards it.
                        if (analytics == null) return;
                        analytics.SendEvent(eventId, keyValuePairs);
                    } catch { }
                }).ConfigureAwait(false);
            }
            catch { }
        }
        /// <summary>
        /// Two-pair form: the same truncation rule applies to val2 only, so val1 may be of any
        /// length.
        /// </summary>
        public async void SendEvent(string eventId, string key1, string val1, string key2, string val2)
        {
            try
            {
                await Task.Run(() => {
                    try {

                        try {
                            val2 = val2.Substring(0, 100);
        }
        catch { }
                        IFirebaseAnalytics analytics = DependencyService.Get<IFirebaseAnalytics>();
                        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
                        keyValuePairs.Add(key1, val1);
                        keyValuePairs.Add(key2, val2);
                        if (analytics == null) return;
                        analytics.SendEvent(eventId, keyValuePairs);
                    } catch { }
                }).ConfigureAwait(false);
            }
            catch { }
        }
    }
}
