/*
 * Small UI and URL utilities plus a static browser launcher. Each method catches its own
 * exceptions and reports the message as an Exception analytics event through async_FirebaseEvent.
 * It then returns a fallback: false for the connectivity check, the input string for URL parsing,
 * or a command that only stops the pull-to-refresh spinner.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Obvevik
{
    public class Helper
    {
        /// <summary>
        /// Shows a toast through the platform's Toast_Message service. If no implementation is
        /// registered, the call throws and the failure is only logged.
        /// </summary>
        public void ShowMessage(String message)
        {
            try {
                DependencyService.Get<Toast_Message>().Show(message);
            } catch (System.Exception E) {
                try {
                    async_FirebaseEvent Event = new async_FirebaseEvent();
                    Event.SendEvent("Exception", "Class", "Helper", "Method", "ShowMessage", "Message", E.Message);
                } catch (System.Exception) { }
            }
        }
        public bool CheckInternet()
        {
            try
            {
                // Only full internet access counts; Local, ConstrainedInternet, None and Unknown
                // all give false.
                return Connectivity.NetworkAccess == NetworkAccess.Internet;
            } catch (System.Exception Ex)
            {
                try {
                    async_FirebaseEvent Event = new async_FirebaseEvent();
                    Event.SendEvent("Exception", "Class", "Helper", "Method", "CheckInternet", "Message", Ex.Message);
                } catch (System.Exception) { }
                return false;
            }
        }
        /// <summary>
        /// Builds the pull-to-refresh command. It clears IsRefreshing before reloading, so the
        /// spinner stops at once rather than waiting for the page.
        /// </summary>
        public ICommand Ref_Command(WebView Webview,RefreshView Refreshview)
        {
            try {
                return new Command(() =>
                {
                    Refreshview.IsRefreshing = false;
                    Webview.Reload();
                });
            }
            catch (System.Exception E) {
                // The fallback command only stops the spinner, so a pull does nothing further.
                Refreshview.IsRefreshing = false;
                ICommand command = new Command(() => {
                    Refreshview.IsRefreshing = false;
                });
                try {
                    async_FirebaseEvent Event = new async_FirebaseEvent();
                    Event.SendEvent("Exception", "Class", "Helper","Method","Ref_Command", "Message", E.Message);
                } catch (System.Exception) { }
                return command;
                }
        }
        public string find_base_URL(String full_url) {
            try {
                return new Uri(full_url).GetLeftPart(System.UriPartial.Authority);  
            } catch (System.Exception E) {
                try {
                    async_FirebaseEvent Event = new async_FirebaseEvent();
                    Event.SendEvent("Exception", "Class", "Helper", "Method", "find_base_URL", "Message", E.Message);
                } catch { }
                return full_url;
            }
        }
        public string Remove_Base_url(String full_url)
        {
            try
            {
                return full_url.Replace(new Uri(full_url).GetLeftPart(System.UriPartial.Authority), "");
            }
            catch (System.Exception E)
            {
                try
                {
                    async_FirebaseEvent Event = new async_FirebaseEvent();
                    Event.SendEvent("Exception", "Class", "Helper", "Method", "Remove_Base_url", "Message", E.Message);
                }
                catch { }
                return full_url;
            }
        }

    }
    public static class External_Browser
    {
        /// <summary>
        /// Opens the URI in the system-preferred browser mode. Host and absolute URI are logged
        /// only after OpenAsync completes, so a failed launch logs just the exception.
        /// </summary>
        public static async System.Threading.Tasks.Task OpenBrowser(Uri uri) {

            try
            {
                await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
                try {
                    async_FirebaseEvent Event = new async_FirebaseEvent();
                    Event.SendEvent("OpenBrowser","URL",uri.Host,"AbsoluteUri",uri.AbsoluteUri);
                } catch { }
            }
            catch (System.Exception E)
            {
                try {
                    async_FirebaseEvent Event = new async_FirebaseEvent();
                    Event.SendEvent("Exception", "Class", "Helper", "Method", "OpenBrowser", "Message", E.Message);
                }catch { }
            }
        }
    }
}
