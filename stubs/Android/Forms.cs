// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android): Forms.Init, the
// Forms activity that shows the application's pages and creates the renderers of their elements,
// and the renderer base. Each page shown prints a "Page:" line, the spinner "Spinner:" lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(SystemResourcesProvider))]
[assembly: Dependency(typeof(Deserializer))]

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new PlatformServices();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;
        bool started;
        Page shown;
        // Undoes what was attached to the elements of the page shown.
        readonly List<Action> detach = new List<Action>();
        readonly List<WebViewStandIn> webViews = new List<WebViewStandIn>();

        protected void LoadApplication(Application application)
        {
            this.application = application;
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Show(application.MainPage);
            };
            Show(application.MainPage);
        }

        void Show(Page page)
        {
            if (page is NavigationPage navigation)
            {
                navigation.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(NavigationPage.CurrentPage) && application.MainPage == navigation)
                        Show(navigation.CurrentPage);
                };
                page = navigation.CurrentPage;
            }
            if (page == null || page == shown)
                return;
            detach.ForEach(undo => undo());
            detach.Clear();
            webViews.Clear();
            shown = page;
            var texts = Descendants(page).Select(e => e is Label label ? label.Text : e is Button button ? "[" + button.Text + "]" : null);
            Console.WriteLine("Page: " + string.Join(" | ", new[] { page.GetType().Name }.Concat(texts.Where(text => !string.IsNullOrEmpty(text)))));
            EventHandler<ElementEventArgs> added = (sender, e) => Attach(e.Element);
            page.DescendantAdded += added;
            detach.Add(() => page.DescendantAdded -= added);
            foreach (var element in Descendants(page).ToList())
                Attach(element);
            // The web views load once the whole page is laid out.
            webViews.ToList().ForEach(webView => webView.LoadSource());
        }

        static IEnumerable<Element> Descendants(Element element) => ((IElementController)element).Descendants();

        void Attach(Element element)
        {
            if (element is WebView webView)
            {
                var standIn = new WebViewStandIn(webView);
                webViews.Add(standIn);
                detach.Add(standIn.Dispose);
            }
            if (element is ActivityIndicator spinner)
            {
                if (spinner.IsRunning)
                    Console.WriteLine("Spinner: on");
                System.ComponentModel.PropertyChangedEventHandler changed = (sender, e) =>
                {
                    if (e.PropertyName == nameof(ActivityIndicator.IsRunning))
                        Console.WriteLine("Spinner: " + (spinner.IsRunning ? "on" : "off"));
                };
                spinner.PropertyChanged += changed;
                detach.Add(() => spinner.PropertyChanged -= changed);
            }
            var renderer = Registrar.Registered.GetHandlerType(element.GetType());
            if (renderer != null)
                ((IVisualElementRenderer)Activator.CreateInstance(renderer)).SetElement((VisualElement)element);
        }

        // What the person does on the screen, sent by the stand-in phone.
        internal void OpenLink(string url) => webViews.ToList().ForEach(webView => webView.Open(url));

        internal void PullToRefresh()
        {
            foreach (var refreshView in Descendants(shown).OfType<RefreshView>().ToList())
                refreshView.IsRefreshing = true;
        }

        internal void Tap(string text)
        {
            foreach (var button in Descendants(shown).OfType<Button>().Where(button => button.Text == text).ToList())
                ((IButtonController)button).SendClicked();
        }

        internal override void PerformStart()
        {
            if (started)
                application.SendResume();
            else
                application.SendStart();
            started = true;
        }

        internal override void PerformStop() => application.SendSleep();

        // The stand-in's process ends right after destroy, so the properties are saved once more
        // here, after any save still waiting on the thread pool.
        internal override void PerformDestroy() => application.SavePropertiesAsync().Wait();

        /// <summary>
        /// The handled result is dropped, so an unhandled back press never finishes the activity,
        /// unlike Xamarin.Forms, which then falls back to Android's default.
        /// </summary>
        public override void OnBackPressed() => application.MainPage.SendBackButtonPressed();
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        void SetElement(VisualElement element);
    }

    public abstract class ViewRenderer<TView, TNativeView> : IVisualElementRenderer
        where TView : View where TNativeView : global::Android.Views.View
    {
        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        /// <summary>
        /// Only stores the control; Xamarin.Forms also adds it to the renderer's Android view.
        /// </summary>
        protected void SetNativeControl(TNativeView control) => Control = control;
    }

    // The phone's main thread is whichever thread calls: work for it runs inline.
    sealed class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => false;
        /// <summary>
        /// Always Light here, whereas Xamarin.Forms follows the system's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => action();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        /// <summary>
        /// The callback runs on a thread-pool thread here, not on the main thread as in
        /// Xamarin.Forms. It first runs one interval after the call and repeats while it returns
        /// true.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            Task.Run(async () =>
            {
                do
                    await Task.Delay(interval);
                while (callback());
            });

        // Android's default text size in sp, the only size that the app's pages use.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        /// <summary>
        /// This and the methods below throw here, where Xamarin.Forms implements each of them.
        /// </summary>
        public Ticker CreateTicker() => throw new NotImplementedException();
        public string GetHash(string input) => throw new NotImplementedException();
        public string GetMD5Hash(string input) => throw new NotImplementedException();
        public Color GetNamedColor(string name) => throw new NotImplementedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotImplementedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotImplementedException();
        public void OpenUriAction(Uri uri) => throw new NotImplementedException();
        public void QuitApplication() => throw new NotImplementedException();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotImplementedException();
    }

    sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary here, so none of the Device.Styles resources that Xamarin.Forms
        /// supplies are defined.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    // Keeps Application.Properties in a file in the current directory.
    sealed class Deserializer : IDeserializer
    {
        const string PropertyStore = "PropertyStore.forms";
        static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            if (!File.Exists(PropertyStore))
                return Task.FromResult<IDictionary<string, object>>(null);
            using (var stream = File.OpenRead(PropertyStore))
                return Task.FromResult((IDictionary<string, object>)serializer.ReadObject(stream));
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            using (var stream = File.Create(PropertyStore))
                serializer.WriteObject(stream, new Dictionary<string, object>(properties));
            return Task.CompletedTask;
        }
    }
}
