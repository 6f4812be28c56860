/*
 * Shows a message as a long Android toast on the application context, registered with the
 * Xamarin.Forms DependencyService as the Toast_Message implementation, ignoring any failure.
 */
using Android.App;
using Android.Widget;
using Obvevik.Droid.Toast;
using Xamarin.Forms;

[assembly : Dependency(typeof(Toast_Android))]
namespace Obvevik.Droid.Toast
{
    public class Toast_Android : Toast_Message
    {
        public void Show(string message)
        {
            try
            {
                Android.Widget.Toast.MakeText(Android.App.Application.Context,
                    message,
                    ToastLength.Long).Show();
            } catch { }
        }
    }
}
