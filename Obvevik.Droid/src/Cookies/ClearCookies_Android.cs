using Android.Webkit;
using Obvevik.Droid.Cookies;
using Xamarin.Forms;

[assembly : Dependency(typeof(ClearCookies_Android))]
namespace Obvevik.Droid.Cookies
{
    /// <summary>
    /// Registered with the Xamarin.Forms DependencyService by the assembly attribute above, so
    /// App.OnSleep_async clears the web view's cookies through IClearCookies.
    /// </summary>
    public class ClearCookies_Android : IClearCookies
    {
        public void ClearAllCookies()
        {
            CookieManager.Instance.RemoveAllCookies(null);
        }
    }
}
