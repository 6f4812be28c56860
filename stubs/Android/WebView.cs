// Stand-in for the Android WebView behind Xamarin.Forms' WebView: loads each address by HTTP GET,
// raises Navigating (honouring Cancel) and Navigated, keeps the history for CanGoBack and serves
// Reload and GoBack. Each load prints a "WebView:" line with its address and result.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using Android.Net;
using Android.Webkit;

namespace Xamarin.Forms.Platform.Android
{
    sealed class WebViewStandIn : IDisposable
    {
        static readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = CookieManager.Instance.Cookies })
        {
            Timeout = TimeSpan.FromSeconds(10)
        };

        readonly WebView webView;
        readonly IWebViewController controller;
        readonly List<string> history = new List<string>();

        public WebViewStandIn(WebView webView)
        {
            this.webView = webView;
            controller = webView;
            webView.PropertyChanged += OnPropertyChanged;
            controller.ReloadRequested += OnReloadRequested;
            controller.GoBackRequested += OnGoBackRequested;
        }

        public void Dispose()
        {
            webView.PropertyChanged -= OnPropertyChanged;
            controller.ReloadRequested -= OnReloadRequested;
            controller.GoBackRequested -= OnGoBackRequested;
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == WebView.SourceProperty.PropertyName)
                LoadSource();
        }

        public void LoadSource()
        {
            if (webView.Source is UrlWebViewSource source)
                Open(source.Url);
        }

        void OnReloadRequested(object sender, EventArgs e)
        {
            if (history.Count > 0)
                Load(history[history.Count - 1], WebNavigationEvent.Refresh);
        }

        void OnGoBackRequested(object sender, EventArgs e)
        {
            if (history.Count < 2)
                return;
            // Dropping the last entry leaves no forward history, and CanGoForward is never set nor
            // GoForward served, unlike Android's WebView, which keeps forward entries.
            history.RemoveAt(history.Count - 1);
            Load(history[history.Count - 1], WebNavigationEvent.Back);
        }

        public void Open(string url) => Load(url, WebNavigationEvent.NewPage);

        void Load(string url, WebNavigationEvent navigationEvent)
        {
            var source = new UrlWebViewSource { Url = url };
            var navigating = new WebNavigatingEventArgs(navigationEvent, source, url);
            controller.SendNavigating(navigating);
            if (navigating.Cancel)
            {
                Console.WriteLine("WebView: " + url + " cancelled");
                return;
            }
            var result = Get(url);
            // Opening the page already shown replaces it instead of adding to the history.
            if (navigationEvent == WebNavigationEvent.NewPage && (history.Count == 0 || history[history.Count - 1] != url))
                history.Add(url);
            controller.CanGoBack = history.Count > 1;
            Console.WriteLine("WebView: " + url + " " + result);
            controller.SendNavigated(new WebNavigatedEventArgs(navigationEvent, source, url, result));
        }

        static WebNavigationResult Get(string url)
        {
            if (!NetworkSwitch.Online)
                return WebNavigationResult.Failure;
            try
            {
                using (var response = http.Send(new HttpRequestMessage(HttpMethod.Get, url)))
                    return (int)response.StatusCode >= 500 ? WebNavigationResult.Failure : WebNavigationResult.Success;
            }
            catch (Exception)
            {
                return WebNavigationResult.Failure;
            }
        }
    }
}
