using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

namespace Obvevik.Tests
{
    public class JobTests : OnThePhone
    {
        [Fact]
        public void Start_opens_the_served_site_shows_the_ad_units_and_reports_the_start()
        {
            Start();
            var served = JsonConvert.DeserializeObject<List<string>>(Served("urls.json")).Single();
            Shows("Page: MainPage", "Spinner: on", "WebView: http://" + served + " Success", "Spinner: off");
            Shows("Toast: " + Served("AdUnits_online.json"));
            Shows("Firebase: App_OnStart App_URL=http://" + served + ", Full_URL=http://" + served + ", App_Contains=" + served);
            Assert.Contains(Lines(), line => line.StartsWith("Firebase: App_OnStart") && line.Contains("Width=1080"));
        }

        [Fact]
        public void Start_fetches_the_site_address_list_over_https()
        {
            // GetProxy records the destination of each request that asks the default proxy. The
            // finally block puts the original proxy back even if Start throws, so later tests run
            // with it.
            var proxy = new RecordingProxy(WebRequest.DefaultWebProxy);
            WebRequest.DefaultWebProxy = proxy;
            try
            {
                Start();
                Shows("WebView: ");
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy.Proxy;
            }
            Assert.Contains(new Uri("https://apis.sample-host.example/json/urls.json"), proxy.Asked);
        }

        // Passes each request to the proxy in use and keeps the addresses asked for.
        class RecordingProxy : IWebProxy
        {
            public RecordingProxy(IWebProxy proxy) => Proxy = proxy;
            public IWebProxy Proxy { get; }
            public ConcurrentQueue<Uri> Asked { get; } = new ConcurrentQueue<Uri>();
            public ICredentials Credentials { get; set; }
            /// <summary>
            /// Bypass decisions stay those of the wrapped proxy, so the wrapper only adds
            /// recording.
            /// </summary>
            public bool IsBypassed(Uri host) => Proxy.IsBypassed(host);

            public Uri GetProxy(Uri destination)
            {
                Asked.Enqueue(destination);
                return Proxy.GetProxy(destination);
            }
        }

        [Fact]
        public void A_page_load_after_the_ad_units_arrive_loads_a_banner_with_a_served_unit()
        {
            Start();
            Do("open " + Site + "/html/lesson.html");
            var units = JsonConvert.DeserializeObject<Ads_Units_Responce>(Served("AdUnits_online.json")).AdUnits_List;
            // Exactly one AdView line must appear, and its unit must be one of the served
            // AdUnits_List.
            Assert.Contains(Lines().Single(line => line.StartsWith("AdView: ")).Substring("AdView: ".Length), units);
        }

        [Fact]
        public void An_in_site_link_is_kept_as_the_page_and_sets_Is_Reload_from_the_refresh_files()
        {
            Start();
            Do("open " + Site + "/html/default.html");
            Shows("Spinner: on", "WebView: " + Site + "/html/default.html Success", "Spinner: off");
            // Opening default.html sets Is_Reload, and opening lesson.html next clears it.
            Assert.Equal(Site + "/html/default.html", StaticData.App_Property.Url_To_Save_To_Local);
            Assert.True(StaticData.App_Property.Is_Reload);
            Do("open " + Site + "/html/lesson.html");
            Assert.False(StaticData.App_Property.Is_Reload);
        }

        [Fact]
        public void A_link_to_another_site_is_cancelled_and_opened_in_the_browser()
        {
            Start();
            Do("open http://other.example/page");
            Shows("Browser: http://other.example/page", "WebView: http://other.example/page cancelled");
        }

        [Fact]
        public void Pull_to_refresh_reloads_the_page()
        {
            Start();
            Do("open " + Site + "/html/lesson.html", "refresh");
            // The second line is the reload: Refresh loads the last history entry again without
            // adding to the history.
            Shows("WebView: " + Site + "/html/lesson.html Success", "WebView: " + Site + "/html/lesson.html Success");
        }

        [Fact]
        public void Back_goes_through_the_history_then_opens_the_start_address_again()
        {
            Start();
            // The history holds the start address and then lesson.html. The first back returns to
            // the start address and turns CanGoBack false. The second back has no entry to go to,
            // so the app reports GoBack_Failed and opens the start address itself.
            Do("open " + Site + "/html/lesson.html", "back");
            Shows("WebView: " + Site + " Success");
            DoesNotShow("Firebase: CanGoBack");
            Do("back");
            Shows("WebView: " + Site + " Success");
            Shows("Firebase: CanGoBack GoBack_Failed=" + Site);
        }

        [Fact]
        public void The_broken_exercise_page_shows_a_toast_and_goes_back()
        {
            Start();
            Do("open " + Site + "/html/lesson.html", "open " + Site + "/exercise4ec8.html");
            Shows("WebView: " + Site + "/exercise4ec8.html Success",
                "Toast: Something Went Wrong, Please Select From Menu",
                "WebView: " + Site + "/html/lesson.html Success");
        }

        [Fact]
        public void A_failed_load_offline_shows_the_no_internet_page_whose_retry_and_back_start_a_fresh_main_page()
        {
            Start();
            var noInternet = "Page: No_Intrenet | No internet or PrideVia site(" + Site + ") blocked by your network | [Retry]";
            // Offline the load fails and the no-internet page appears. Retry builds a fresh
            // MainPage whose start load fails again. Back, once online, gives MainPage with a
            // successful load.
            Do("offline", "open " + Site + "/html/lesson.html");
            Shows("WebView: " + Site + "/html/lesson.html Failure", noInternet);
            Do("tap Retry");
            Shows("Page: MainPage", "WebView: " + Site + " Failure", noInternet);
            Do("online", "back");
            Shows("Page: MainPage", "WebView: " + Site + " Success");
        }

        [Fact]
        public void A_failed_load_with_internet_is_only_reported_with_its_address_cut_to_100_characters()
        {
            Start();
            // The address prefix is 36 characters, and with 100 a's the address is 136. The report
            // keeps the first 100, the prefix and 64 a's. No page is shown, since the phone is
            // online.
            var url = "http://sub.tutorials.mirror.example/" + new string('a', 100);
            Do("open " + url);
            Shows("WebView: " + url + " Failure");
            Assert.Contains("Firebase: Redirect_No_Internet CheckInternet=false, URL=" + url.Substring(0, 100), Lines());
            DoesNotShow("Page:");
        }

        [Fact]
        public void Sleep_keeps_the_page_reports_it_and_clears_the_cookies()
        {
            Start();
            Do("open " + Site + "/html/lesson.html", "sleep");
            // On sleep, the page address is stored under prideVia_last_domain and reported with
            // Is_W3_Contains=false, and then the cookies are cleared.
            Assert.Equal(Site + "/html/lesson.html", Application.Current.Properties["prideVia_last_domain"]);
            Shows("Firebase: App_OnSleep URL=" + Site + "/html/lesson.html, Is_W3_Contains=false");
            Shows("CookieManager: all cookies removed");
        }

        [Fact]
        public void Resume_reloads_a_refresh_file_page_and_no_other()
        {
            Start();
            Do("open " + Site + "/html/default.html", "sleep", "resume");
            Shows("WebView: " + Site + "/html/default.html Success", "WebView: " + Site + "/html/default.html Success");
            // default.html is loaded again on resume, which gives the two successful loads above.
            // lesson.html is not, so resume only reports its path with Reload=false.
            Do("open " + Site + "/html/lesson.html", "sleep", "resume");
            Shows("Firebase: App_OnResume URL=/html/lesson.html, Reload=false");
            Assert.Single(Lines(), line => line.StartsWith("WebView: "));
        }

        [Fact]
        public void The_next_start_opens_the_page_kept_on_leaving()
        {
            Start();
            // Quit sleeps the app and then destroys it, which waits for Application.Properties to
            // reach PropertyStore.forms. The second Start therefore loads lesson.html.
            Do("open " + Site + "/html/lesson.html", "quit");
            Start();
            Shows("WebView: " + Site + "/html/lesson.html Success");
        }
    }
}
