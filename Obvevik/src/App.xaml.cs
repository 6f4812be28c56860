/*
 * Boots the Xamarin.Forms application and reports its lifecycle to analytics. The constructor
 * loads settings through StaticData, builds MainPage and fetches the ad unit list. OnStart,
 * OnSleep and OnResume each hand off to a worker method. Start sends the values held in
 * StaticData.App_Property plus display metrics. Sleep may store the current URL in the application
 * properties and then clears cookies. Resume refreshes files and may reload the shared
 * StaticData.static_WebView. Each lifecycle method catches errors and sends the exception message
 * as an analytics event rather than letting it escape.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace Obvevik
{
    public partial class App : Xamarin.Forms.Application
    {

        public App()
        {
            InitializeComponent();
            try {
                // Call_Json_file runs first. If it throws, MainPage is never assigned here and the
                // ad unit list is not fetched; the catch builds the page instead.
                StaticData.Call_Json_file();
                MainPage = new MainPage();
                StaticData.Get_AdUnit_List();
            }
            catch (System.Exception E) 
            {
                // MainPage is assigned again so the app always has a root page. If Get_AdUnit_List
                // was what threw, this replaces the page already created above.
                MainPage = new MainPage();
                try {
                    async_FirebaseEvent Event = new async_FirebaseEvent();
                    Event.SendEvent("Class", "Page", "App", "Method", "App", "Message", E.Message);
                } catch { }
            }
        }
        /// <summary>
        /// On a thread-pool thread, sends one App_OnStart event whose parameters are the four
        /// App_Property strings plus orientation, rotation, width, height and density. Each display
        /// group sits in its own try, so a failure there drops only those keys and the event is
        /// still sent.
        /// </summary>
        protected async void Save_Details()
        {
            try
            {
                await Task.Run(() => {
                    try {                
                        async_FirebaseEvent Event = new async_FirebaseEvent();
                        Dictionary<string, string> Dic = new Dictionary<string, string>();
                        Dic.Add("App_URL", StaticData.App_Property.App_URL);
                        Dic.Add("Full_URL", StaticData.App_Property.Full_URL);
                        Dic.Add("App_Contains", StaticData.App_Property.App_Contains);
                        Dic.Add("Url_To_Save_To_Local", StaticData.App_Property.Url_To_Save_To_Local);
                        try {
                            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                            try {
                                Dic.Add("Orientation", Convert.ToString(mainDisplayInfo.Orientation));
                                Dic.Add("Rotation", Convert.ToString(mainDisplayInfo.Rotation));
                            }
                            catch {}
                            try {
                                Dic.Add("Width", Convert.ToString(mainDisplayInfo.Width));
                                Dic.Add("height", Convert.ToString(mainDisplayInfo.Height));
                                Dic.Add("Screen_density", Convert.ToString(mainDisplayInfo.Density));
                            }
                            catch {}
                        }
                        catch {}
                        Event.SendEvent("App_OnStart",Dic);
                    } catch (System.Exception E) {
                        async_FirebaseEvent Event = new async_FirebaseEvent();
                        Event.SendEvent("Class", "Page", "App", "Method", "App", "Message", E.Message);
                    }
                }).ConfigureAwait(false);
                
            } catch (System.Exception){}
        }
        protected override void OnStart()
        {
            try {
                // Save_Details is async void, so OnStart returns before the event has been built
                // or sent.
                Save_Details();
            } catch (System.Exception E) 
            {
                try {
                    async_FirebaseEvent Event = new async_FirebaseEvent();
                    Event.SendEvent("Class", "Page", "App", "Method", "App", "Message", E.Message);
                } catch (System.Exception) { }
            }
        }
        protected override void OnSleep()
        {
            try
            {
                OnSleep_async();
            } catch (System.Exception E)
            {
                try {
                    async_FirebaseEvent Event = new async_FirebaseEvent();
                    Event.SendEvent("Exception", "Class", "App", "Method", "OnSleep", "Message",E.Message);
                } catch (System.Exception) { }
            }
        }
        protected override void OnResume()
        {
            try
            {
                OnResume_async();
            }
            catch (System.Exception E)
            {
                try {
                    async_FirebaseEvent Event = new async_FirebaseEvent();
                    Event.SendEvent("Exception", "Class", "App", "Method", "OnResume", "Message", E.Message);
                }catch (System.Exception) { }
            }
        }

        /// <summary>
        /// On a background thread, stores Url_To_Save_To_Local under a fixed property key and logs
        /// App_OnSleep with Is_W3_Contains false, but only when the URL lacks the fixed host
        /// string. Otherwise it only logs with true. Cookie clearing sits in its own try after that
        /// block, so it runs even when saving or logging failed.
        /// </summary>
        public async void OnSleep_async() {
            try {
                await Task.Run(() => {

                    try {
                        if (!StaticData.App_Property.Url_To_Save_To_Local.Contains("www.pridevia.com"))
                        {
                            Current.Properties["prideVia_last_domain"] = StaticData.App_Property.Url_To_Save_To_Local;
                            // Writes the properties dictionary to storage so the saved URL can be
                            // read on a later launch.
                            Current.SavePropertiesAsync();
                            try {
                                async_FirebaseEvent Event = new async_FirebaseEvent();
                                Event.SendEvent("App_OnSleep", "URL", StaticData.App_Property.Url_To_Save_To_Local, "Is_W3_Contains", "false");
                            } catch { }
                        }
                        else
                        {
                            try {
                                async_FirebaseEvent Event = new async_FirebaseEvent();
                                Event.SendEvent("App_OnSleep", "URL", StaticData.App_Property.Url_To_Save_To_Local, "Is_W3_Contains", "true");
                            } catch { }
                        }
                    } catch (System.Exception E) {
                        try {
                            async_FirebaseEvent Event = new async_FirebaseEvent();
                            Event.SendEvent("Exception", "Class", "App", "Method", "OnSleep", "Message",E.Message);
                        } catch (System.Exception) { }
                    }
                    try { 
                        // Clears cookies through the platform's IClearCookies implementation.
                        DependencyService.Get<IClearCookies>().ClearAllCookies();
                    } catch (System.Exception){}
                }).ConfigureAwait(false);
                
            }catch (System.Exception){}
        }
        /// <summary>
        /// Runs synchronously on the calling thread.
        /// </summary>
        public void OnResume_async() {
            try {
                // Refresh_Files is constructed only for what its constructor does; the instance is
                // not kept.
                new Refresh_Files();
                if (StaticData.static_WebView != null)
                {
                    String link = StaticData.App_Property.Url_To_Save_To_Local.Replace(StaticData.App_Property.App_Contains, "").Replace("https://", "").Replace("http://", ""); 
                    // Removes a second fixed host as well, so a URL on that host alone also leaves
                    // an empty remainder.
                    link = link.Replace("tutorials.mirror.example", "");
                    // An empty remainder reloads the WebView unconditionally in the else branch. A
                    // non-empty one reloads only when Is_Reload is set.
                    if (link != "")
                    {
                        if (StaticData.App_Property.Is_Reload)
                        {
                            StaticData.static_WebView.Reload();
                            try {
                                async_FirebaseEvent Event = new async_FirebaseEvent();
                                Event.SendEvent("App_OnResume", "URL", link, "Reload", "true");
                            } catch { }
                        }
                        else
                        {
                            try {
                                async_FirebaseEvent Event = new async_FirebaseEvent();
                                Event.SendEvent("App_OnResume", "URL",link, "Reload", "false");
                            } catch { }
                        }
                    }
                    else
                    {
                        async_FirebaseEvent Event = new async_FirebaseEvent();
                        Event.SendEvent("App_OnResume", "URL", link, "Reload", "got_null");
                        StaticData.static_WebView.Reload();
                    }
                }
            } catch (System.Exception E) {
                try {
                    async_FirebaseEvent Event = new async_FirebaseEvent();
                    Event.SendEvent("Exception", "Class", "App", "Method", "OnResume", "Message", E.Message);
                } catch (System.Exception) { }
            }
        }
    }

    /// <summary>
    /// Shared settings record reached through StaticData.App_Property. The constructor sets every
    /// string to empty and Is_Reload to false, so Contains and Replace calls on these properties do
    /// not hit null before settings are loaded.
    /// </summary>
    public class App_Property
    {
        public string App_URL { get; set; }   
        public string App_Contains { get; set; }
        public string Full_URL { get; set; }
        public bool Is_Reload { get; set; }
        public string Url_To_Save_To_Local { get; set; }
        public App_Property()
        {
            App_URL = "";
            App_Contains = "";
            Full_URL = "";
            Url_To_Save_To_Local = "";
            Is_Reload = false;
        }
    }
}
