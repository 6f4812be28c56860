/*
 * Holds the app's shared static configuration and fills it from remote JSON files: the base site
 * address the app opens, and the ad unit ids with a flag for ads at navigation start.
 * Async_Url_List runs Call_Json_file on a worker thread. Call_Json_file picks an address from a
 * primary list, then tries a secondary source, then falls back to a hard-coded host, and passes
 * the choice to set_url. set_url normalises the address and writes App_URL, Full_URL and
 * App_Contains on App_Property together. Get_AdUnit_List separately fills AdUnits_List and
 * Show_ads_in_navigation_start; its failures are reported as analytics events rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Obvevik
{
   /// <summary>
   /// Shape of the secondary source's JSON; only its url property is read.
   /// </summary>
   public class githubkey
    {
        public string url { get; set; }
    }
    /// <summary>
    /// Shape of the ad configuration JSON; the flag is nullable, so a JSON object without it
    /// deserialises to null rather than false.
    /// </summary>
    public class Ads_Units_Responce
    {
        public List<string> AdUnits_List { get; set; }
        public bool? Show_ads_in_navigation_start { get; set; }
    }
    public class StaticData
    {
       /// <summary>
       /// set_url writes App_URL, Full_URL and App_Contains on this object in each of its branches,
       /// so after any completed call the three describe the same address.
       /// </summary>
       public static App_Property App_Property { get; set; } = new App_Property();

       public static WebView static_WebView { get; set; }
        /// <summary>
        /// Null until Get_AdUnit_List finishes or when the JSON leaves it out; the empty-response
        /// and failure paths set it to false.
        /// </summary>
        public static bool? Show_ads_in_navigation_start { get; set; }


        /// <summary>
        /// Replaced by a new list in Get_AdUnit_List rather than edited in place; it stays empty
        /// until that download finishes or falls back.
        /// </summary>
        public static List<string> AdUnits_List = new List<string>();
        /// <summary>
        /// Unless the address contains the hard-coded www host, a full URL previously saved in the
        /// application properties is re-pointed at the new host, keeping its path and query, so the
        /// app can reopen the same page on a different domain.
        /// </summary>
        public static void set_url(string url)
        {

            try
            {
                // Contains is used, not StartsWith: a bare host name gets the http scheme
                // prefixed, while a value carrying either scheme anywhere is left as it is.
                if (url.Contains("http://") == false && url.Contains("https://") == false)
                {
                    url = "http://" + url;
                }
            }
            catch
            {

            }
            try
            {

                // The hard-coded www host always starts at its bare address and ignores any saved
                // page.
                if (url.Contains("www.pridevia.com") == false)
                {
                    if (Application.Current.Properties.ContainsKey("prideVia_last_domain"))
                    {

                        string last_domain = Convert.ToString(Application.Current.Properties["prideVia_last_domain"]);
                        if (last_domain != null && last_domain != "")
                        {
                            // GetLeftPart(Authority) yields scheme, host and port with no trailing
                            // slash, so Replace swaps just that prefix: a saved value of that
                            // authority followed by /news?id=3 becomes the new url followed by
                            // /news?id=3.
                            var url_host = new Uri(last_domain).GetLeftPart(UriPartial.Authority);
                            App_Property.Full_URL = last_domain.Replace(url_host, url);
                            App_Property.App_Contains = url.Replace("https://", "").Replace("http://", "");
                            App_Property.App_URL = url;
                        }
                        else
                        {
                            // An empty saved value is handled like a missing one: all three
                            // properties get the bare address.
                            App_Property.App_URL = url;
                            App_Property.Full_URL = url;
                            App_Property.App_Contains = url.Replace("https://", "").Replace("http://", "");
                        }

                    }
                    else
                    {
                        App_Property.App_URL = url;
                        App_Property.Full_URL = url;
                        App_Property.App_Contains = url.Replace("https://", "").Replace("http://", "");
                    }
                }
                else
                {
                    App_Property.App_URL = url;
                    App_Property.Full_URL = url;
                    App_Property.App_Contains = url.Replace("https://", "").Replace("http://", "");
                }


            }
            catch (Exception ex)
            {

                // A saved value that is not an absolute URI makes new Uri throw; this path then
                // uses the new address for all three properties and reports the exception.
                App_Property.App_URL = url;
                App_Property.Full_URL = url;
                App_Property.App_Contains = url.Replace("https://", "").Replace("http://", "");
                try
                {
                    async_FirebaseEvent _async_FirebaseEvent = new async_FirebaseEvent();
                    _async_FirebaseEvent.SendEvent("Exception", "Class", "StaticData", "Method", "set_url", "Message", ex.Message);
                }
                catch
                {

                }
            }
        }

        
        /// <summary>
        /// async void, so callers cannot await it or see when it finishes; the download runs on a
        /// thread-pool thread and the static fields change whenever it completes.
        /// </summary>
        public static async void Get_AdUnit_List()
        {
            try
            {
                await System.Threading.Tasks.Task.Run(() =>
                {

                    try
                    {
                        using (System.Net.WebClient wb = new System.Net.WebClient())
                        {
                            // Synchronous download, acceptable here because it runs inside
                            // Task.Run and not on the calling thread.
                            var response = wb.DownloadString("http://apis.sample-host.example/json/AdUnits_online.json");

                            if (response != null && response != "")
                            {
                                new Helper().ShowMessage(response);
                                // Both statics are overwritten from the deserialised object,
                                // including a null flag when the JSON omits it.
                                Ads_Units_Responce _Ads_Units_Responce = Newtonsoft.Json.JsonConvert.DeserializeObject<Ads_Units_Responce>(response);
                                AdUnits_List = _Ads_Units_Responce.AdUnits_List;
                                Show_ads_in_navigation_start = _Ads_Units_Responce.Show_ads_in_navigation_start;
                                try
                                {
                                    async_FirebaseEvent _async_FirebaseEvent = new async_FirebaseEvent();
                                    _async_FirebaseEvent.SendEvent("Get_AdUnit_List","Got_AdUnits","true");
                                }
                                catch
                                { 
                                }
                            }
                            else
                            {
                                // Empty response: fall back to a single fixed ad unit id and turn
                                // off ads at navigation start.
                                AdUnits_List = new List<string>();
                                AdUnits_List.Add("ca-app-pub-0000000000000000/0000000000");
                                try
                                {
                                    Show_ads_in_navigation_start = false;
                                    async_FirebaseEvent _async_FirebaseEvent = new async_FirebaseEvent();
                                    _async_FirebaseEvent.SendEvent("Get_AdUnit_List","AdUnit_Null_Or_Empty","true");
                                 }
                                    catch
                                    {
                                    }

                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // Download or parse failure: the flag is turned off, but AdUnits_List
                        // keeps what it held before, which is the initial empty list on a first
                        // run.
                        try
                        {
                            Show_ads_in_navigation_start = false;
                            async_FirebaseEvent _async_FirebaseEvent = new async_FirebaseEvent();
                            _async_FirebaseEvent.SendEvent("Exception","Class", "StaticData", "Method", "Get_AdUnit_List","Message", ex.Message);

                        }
                        catch
                        {

                        }
                    }

                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {

                // Reached when the await itself throws, since the worker body catches its own
                // exceptions; it installs the same single-id list as the empty-response case.
                AdUnits_List = new List<string>();
                AdUnits_List.Add("ca-app-pub-0000000000000000/0000000000");

                try
                {
                    async_FirebaseEvent _async_FirebaseEvent = new async_FirebaseEvent();
                    _async_FirebaseEvent.SendEvent("Exception", "Class", "StaticData", "Method", "Get_AdUnit_List", "Message", ex.Message);
                }
                catch
                {

                }
            }
        }
        /// <summary>
        /// Runs Call_Json_file off the calling thread; like Get_AdUnit_List it is async void, so
        /// App_Property changes only after the downloads complete and callers cannot wait for that.
        /// </summary>
        public static async void Async_Url_List()
        {
            try
            {
                await System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        Call_Json_file();
                    }
                    catch
                    {

                    }
                }).ConfigureAwait(false);
            }
            catch(Exception ex)
            {
                // Fallback when awaiting the worker task throws; the same host is the last resort
                // inside Call_Json_file.
                set_url("http://pridevia.sample-host.example");
                try
                {
                    async_FirebaseEvent _async_FirebaseEvent = new async_FirebaseEvent();
                    _async_FirebaseEvent.SendEvent("Exception", "Class", "StaticData", "Method", "Async_Url_List", "Message", ex.Message);
                }
                catch
                {

                }
            }
        }
        
        /// <summary>
        /// Chooses the site address in three tiers: a random entry from the primary JSON list, then
        /// the url field of the secondary JSON, then the hard-coded host. The chosen address goes
        /// to set_url and is reported in an analytics event.
        /// </summary>
        public static void Call_Json_file()
        {
            try
            {
                using (System.Net.WebClient wb = new System.Net.WebClient())
                {
                    try
                    {
                        // A network or HTTP error here, or a parse failure below, jumps to the
                        // inner catch, which tries the secondary source with the same WebClient.
                        var response = wb.DownloadString("https://apis.sample-host.example/json/urls.json");

                        if (response != null && response != "")
                        {
                            var url_list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(response);
                            // Ordering by a fresh Guid for each element shuffles the list, so
                            // FirstOrDefault takes a random entry; with three addresses each has
                            // the same chance of being picked.
                            var random = url_list.OrderBy((arg) => Guid.NewGuid()).FirstOrDefault();
                            set_url(random);
                            try
                            {
                                async_FirebaseEvent _async_FirebaseEvent = new async_FirebaseEvent();
                                _async_FirebaseEvent.SendEvent("Got_Json_Response", "Got_Urls", "true", "Selected_URL", random);
                            }
                            catch
                            {

                            }
                        }
                        else
                        {
                            // An empty body goes straight to the hard-coded host without trying
                            // the secondary source.
                            set_url("http://pridevia.sample-host.example");
                            try
                            {
                                async_FirebaseEvent _async_FirebaseEvent = new async_FirebaseEvent();
                                _async_FirebaseEvent.SendEvent("Got_Json_Response", "Got_Urls", "false", "Selected_URL","http://pridevia.sample-host.example");
                            }
                            catch
                            {

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            // Secondary source, tried only when the primary download or parse
                            // threw; the primary exception's message is attached to the event sent
                            // below.
                            var response_git = wb.DownloadString("https://raw.githubusercontent.com/sample-owner/apis/master/geturl.json");
                            var response = Newtonsoft.Json.JsonConvert.DeserializeObject<githubkey>(response_git);
                            var random = response.url;
                            // Only an empty string triggers the fallback here; any other value is
                            // passed to set_url as it is.
                            if (random != "")
                            {
                                set_url(random);
                                try
                                {
                                    async_FirebaseEvent _async_FirebaseEvent = new async_FirebaseEvent();
                                    _async_FirebaseEvent.SendEvent("github", "Got_Url", "true", "Selected_URL", random,"Message",ex.Message);
                                }
                                catch
                                {

                                }
                            }
                            else
                            {
                                set_url("http://pridevia.sample-host.example");
                                try
                                {
                                    async_FirebaseEvent _async_FirebaseEvent = new async_FirebaseEvent();
                                    _async_FirebaseEvent.SendEvent("github", "Got_Url", "false", "Selected_URL", "http://pridevia.sample-host.example","Message",ex.Message);
                                }
                                catch
                                {

                                }
                            }
                        }
                        catch (Exception exp)
                        {
                            // The secondary source failed too: use the hard-coded host and report
                            // the second exception.
                            set_url("http://pridevia.sample-host.example");
                            try
                            {
                                async_FirebaseEvent _async_FirebaseEvent = new async_FirebaseEvent();
                                _async_FirebaseEvent.SendEvent("github", "Got_Url", "false", "Selected_URL", "http://pridevia.sample-host.example","Message",exp.Message);
                            }
                            catch
                            {

                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {

                // Reached when creating or disposing the WebClient throws; it falls back to the
                // hard-coded host.
                set_url("http://pridevia.sample-host.example");
                try
                {
                    async_FirebaseEvent _async_FirebaseEvent = new async_FirebaseEvent();
                    _async_FirebaseEvent.SendEvent("Exception", "Class", "StaticData", "Method", "Call_Json_file","Message",ex.Message);
                }
                catch
                {

                }
            }
        }
    }
}
