/*
 * Shows a website inside a WebView and keeps its loading indicator, ad banner and navigation in
 * step with the WebView's events. The URL comes from StaticData.App_Property, which is loaded on
 * demand, with a fixed address used as a last resort. Navigating and Navigated events drive the
 * banner through the nullable StaticData.Show_ads_in_navigation_start, open foreign links in the
 * external browser, and hand in-app URLs to a background step that sets App_Property.Is_Reload.
 * Most exceptions are sent as events through async_FirebaseEvent and not rethrown, so the page
 * keeps running after errors.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

namespace Obvevik
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public bool p_Navigate = true;
        public MainPage()
        {
            InitializeComponent();
            try
            {
                // The timer-free loader is used here, so it stays visible until HideLoader runs.
                // FirstNavigation hides it only in its fallback branches; when Full_URL is already
                // set, OnNavigated hides it.
                ShowLoader_No_async();
                FirstNavigation();
                // The refresh command is assigned last, so it is never set if either earlier call
                // throws.
                Refreshview.Command = new Helper().Ref_Command(Webview, Refreshview);
            }
            catch (Exception ex)
            {
                try
                {
                    async_FirebaseEvent asyn_ = new async_FirebaseEvent();
                    asyn_.SendEvent("Exception", "Class", "MainPage", "Method", "MainPage", "Message", ex.Message);
                }
                catch { }
            }
        }
        /// <summary>
        /// Clearing stackAds before adding means each call leaves exactly one fresh banner instead
        /// of stacking them.
        /// </summary>
        public void UpdateAds()
        {
            try
            {
                Controls.AdControlView adc = new Controls.AdControlView();
                adc.HorizontalOptions = LayoutOptions.Center;
                adc.VerticalOptions = LayoutOptions.End;
                stackAds.Children.Clear();
                stackAds.Children.Add(adc);
            }
            catch (Exception ex)
            {
                try
                {
                    async_FirebaseEvent asyn_ = new async_FirebaseEvent();
                    asyn_.SendEvent("Exception", "Class", "MainPage", "Method", "UpdateAds", "Message", ex.Message);
                }
                catch { }
            }
        }
        /// <summary>
        /// Picks the start URL in three steps: an existing Full_URL, then Full_URL after reloading
        /// the JSON data, then the fixed address. Any exception falls through to the same fixed
        /// address, so the WebView always gets some source.
        /// </summary>
        public void FirstNavigation()
        {
            try
            {
                // The null-or-empty check treats an empty string the same as a missing URL.
                if (StaticData.App_Property.Full_URL != null && StaticData.App_Property.Full_URL != "")
                {
                    Webview.Source = StaticData.App_Property.Full_URL;
                }
                else
                {
                    ShowLoader_No_async();
                    StaticData.Call_Json_file();
                    //after call json , check for Full_URL
                    if (StaticData.App_Property.Full_URL != null && StaticData.App_Property.Full_URL != "")
                    {
                        Webview.Source = StaticData.App_Property.Full_URL;
                        HideLoader();
                    }
                    else
                    {
                        // App_URL is set as well, because OnBackButtonPressed reloads App_URL when
                        // there is no history.
                        StaticData.App_Property.App_URL = "http://tutorials.example";
                        StaticData.App_Property.Full_URL = "http://tutorials.example";
                        Webview.Source = "http://tutorials.example";
                        HideLoader();
                        try
                        {
                            async_FirebaseEvent asyn_ = new async_FirebaseEvent();
                            asyn_.SendEvent("FirstNavigation", "Reached_else", "true", "Full_URL", StaticData.App_Property.Full_URL, "Message", "going to by hardcoded http://tutorials.example");
                        }
                        catch { }
                    }
                }
                //Update AD
                try
                {
                    // Any non-null setting (true or false) shows a first banner here; null means
                    // the page shows no ads at all.
                    if (StaticData.Show_ads_in_navigation_start != null)
                    {
                        UpdateAds();
                    }
                }
                catch { }
            }
            catch (Exception ex)
            {
                try
                {
                    // This repeats the fallback so a failure earlier in the method does not leave
                    // the WebView blank or the loader spinning.
                    StaticData.App_Property.App_URL = "http://tutorials.example";
                    StaticData.App_Property.Full_URL = "http://tutorials.example";
                    Webview.Source = "http://tutorials.example";
                    HideLoader();
                }
                catch { }
                try
                {
                    async_FirebaseEvent asyn_ = new async_FirebaseEvent();
                    asyn_.SendEvent("Exception", "Class", "MainPage", "Method", "FirstNavigation", "Message", ex.Message);
                }
                catch { }
            }
        }
        /// <summary>
        /// Every path returns true, so the back button never leaves this page. With history it
        /// steps back; without history it reloads App_URL.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (Webview.CanGoBack)
                {
                    Webview.GoBack();
                    return true;
                }
                Webview.Source = StaticData.App_Property.App_URL;
                try
                {
                    async_FirebaseEvent asyn_ = new async_FirebaseEvent();
                    asyn_.SendEvent("CanGoBack", "GoBack_Failed", StaticData.App_Property.App_URL);
                }
                catch { }
                return true;
            }
            catch (Exception ex)
            {
                try
                {
                    async_FirebaseEvent asyn_ = new async_FirebaseEvent();
                    asyn_.SendEvent("Exception", "Class", "MainPage", "Method", "OnBackButtonPressed", "Message", ex.Message);
                }
                catch { }
                return true;
            }
        }
        public void Redirect_No_Internet(string url)
        {
            try
            {
                // Called from OnNavigated when a load fails. Without a connection, the app's main
                // page is replaced, so this page is discarded.
                if (!new Helper().CheckInternet())
                {
                    try
                    {
                        // The new NavigationPage has no root, and the pushed No_Intrenet page
                        // becomes its first page. The push is not awaited, so this catch only sees
                        // exceptions raised before it returns.
                        Application.Current.MainPage = new NavigationPage();
                        Application.Current.MainPage.Navigation.PushAsync(new No_Intrenet());
                    }
                    catch { }
                    try
                    {
                        async_FirebaseEvent asyn_ = new async_FirebaseEvent();
                        asyn_.SendEvent("Redirect_No_Internet", "CheckInternet", "true");
                    }
                    catch { }
                }
                else
                {
                    try
                    {
                        async_FirebaseEvent asyn_ = new async_FirebaseEvent();
                        // With a connection the failure is only logged with its URL. The WebView
                        // keeps whatever it shows.
                        asyn_.SendEvent("Redirect_No_Internet", "CheckInternet", "false", "URL", url);
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    async_FirebaseEvent asyn_ = new async_FirebaseEvent();
                    asyn_.SendEvent("Exception", "Class", "MainPage", "Method", "Redirect_No_Internet", "Message", ex.Message);
                }
                catch { }
            }
        }
        /// <summary>
        /// Each call starts its own one-shot 7-second timer, and returning false stops it after one
        /// run. An older timer can therefore hide an indicator that a later call showed. The timer
        /// also clears the spinner when a navigation is cancelled and OnNavigated never runs.
        /// </summary>
        public void ShowLoader()
        {
            try
            {
                progress.IsVisible = true;
                progress.IsRunning = true;
                Device.StartTimer(TimeSpan.FromSeconds(7), () =>
                {
                    // HideLoader is posted to the main thread, where the indicator's properties
                    // are changed.
                    Xamarin.Forms.Application.Current.Dispatcher.BeginInvokeOnMainThread(() =>
                    {
                        HideLoader();
                    });
                    return false;
                });
            }
            catch (Exception ex)
            {
                // Hiding here keeps a failed start from leaving the spinner on.
                HideLoader();
                try
                {
                    async_FirebaseEvent asyn_ = new async_FirebaseEvent();
                    asyn_.SendEvent("Exception", "Class", "MainPage", "Method", "ShowLoader", "Message", ex.Message);
                }
                catch { }
            }
        }
        /// <summary>
        /// For callers that hide the indicator themselves, since no timer clears it.
        /// </summary>
        public void ShowLoader_No_async()
        {
            try
            {
                // Shows the indicator without ShowLoader's timer.
                progress.IsVisible = true;
                progress.IsRunning = true;
            }
            catch (Exception ex)
            {
                try
                {
                    async_FirebaseEvent asyn_ = new async_FirebaseEvent();
                    asyn_.SendEvent("Exception", "Class", "MainPage", "Method", "ShowLoader_No_async", "Message", ex.Message);
                }
                catch { }
            }
        }
        public void HideLoader()
        {
            try
            {
                progress.IsVisible = false;
                progress.IsRunning = false;
            }
            catch (Exception ex)
            {
                try
                {
                    async_FirebaseEvent asyn_ = new async_FirebaseEvent();
                    asyn_.SendEvent("Exception", "Class", "MainPage", "Method", "HideLoader", "Message", ex.Message);
                }
                catch { }
            }
        }
        /// <summary>
        /// Handles ads for the "start" mode. Null clears the banner, true refreshes it before each
        /// page loads, and false leaves it for OnNavigated. It then shows the loader and chooses
        /// where the URL opens.
        /// </summary>
        protected void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                //Update Ad
                try
                {
                    if (StaticData.Show_ads_in_navigation_start == null)
                    {
                        stackAds.Children.Clear();
                    }
                    if (StaticData.Show_ads_in_navigation_start == true)
                    {
                        UpdateAds();
                    }
                }
                catch { }
                ShowLoader();
                // Cancel navigation to external site in WebView, launch in browser
                if (!e.Url.Contains(StaticData.App_Property.App_Contains))
                {
                    // Cancelling first stops the WebView from loading the page while the browser
                    // opens it too.
                    e.Cancel = true;
                    External_Browser.OpenBrowser(new System.Uri(e.Url));
                }
                else
                {
                    // Only URLs that stay in the app reach the reload bookkeeping.
                    Update_for_Sleep(e.Url);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    async_FirebaseEvent asyn_ = new async_FirebaseEvent();
                    asyn_.SendEvent("Exception", "Class", "MainPage", "Method", "OnNavigating", "Message", ex.Message);
                }
                catch { }
            }
        }
        /// <summary>
        /// Mirrors OnNavigating for the "end" mode: the banner refreshes after a load when the
        /// setting is false. It then hides the loader, sends failed loads to the connectivity
        /// check, and turns back from one specific page.
        /// </summary>
        protected void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            try
            {
                //Update Ad
                try
                {
                    if (StaticData.Show_ads_in_navigation_start == null)
                    {
                        stackAds.Children.Clear();
                    }
                    if (StaticData.Show_ads_in_navigation_start == false)
                    {
                        UpdateAds();
                    }
                }
                catch { }
                // Hide Loading here  
                HideLoader();
                if (e.Result == WebNavigationResult.Failure)
                {
                    Redirect_No_Internet(e.Url);
                }
                // When the loaded URL contains this page name, the user gets a message and the
                // WebView steps back. That starts another navigation cycle through both handlers.
                if (e.Url.Contains("exercise4ec8.html"))
                {
                    new Helper().ShowMessage("Something Went Wrong, Please Select From Menu");
                    Webview.GoBack();
                    try
                    {
                        async_FirebaseEvent asyn_ = new async_FirebaseEvent();
                        asyn_.SendEvent("exercise4ec8", "URL", e.Url);
                    }
                    catch { }
                }
                // The WebView reference is stored after every Navigated event, whether or not the
                // load failed.
                StaticData.static_WebView = Webview;
            }
            catch (Exception ex)
            {
                try
                {
                    async_FirebaseEvent async_ = new async_FirebaseEvent();
                    async_.SendEvent("Exception", "Class", "MainPage", "Method", "OnNavigated", "Message", ex.Message);
                }
                catch { }
            }
        }
        /// <summary>
        /// This is async void, so OnNavigating does not wait and exceptions cannot reach it. The
        /// outer catch covers only failures in starting or awaiting the task. The work runs on the
        /// thread pool and writes to shared StaticData from there.
        /// </summary>
        public async void Update_for_Sleep(string Full_URL)
        {
            try
            {
                await System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        // The raw URL is stored before the check, so it is saved even if the check
                        // throws.
                        StaticData.App_Property.Url_To_Save_To_Local = Full_URL;
                        Refresh_Files r = new Refresh_Files();
                        // Is_Reload is set on every call, true when Refresh_Files lists the URL's
                        // path without its base. It therefore reflects only the latest in-app
                        // navigation.
                        if (r.check_refreshFiles(new Helper().Remove_Base_url(Full_URL)))
                        {
                            StaticData.App_Property.Is_Reload = true;
                        }
                        else
                        {
                            StaticData.App_Property.Is_Reload = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            async_FirebaseEvent async_ = new async_FirebaseEvent();
                            async_.SendEvent("Exception", "Class", "MainPage", "Method", "Update_for_Sleep", "Message", ex.Message);
                        }
                        catch { }
                    }
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                try
                {
                    async_FirebaseEvent asyn_ = new async_FirebaseEvent();
                    asyn_.SendEvent("Exception", "Class", "MainPage", "Method", "Update_for_Sleep", "Message", ex.Message);
                }
                catch { }
            }
        }
    }
}
