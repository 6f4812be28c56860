/*
 * Shows a page saying the internet or the app's site at StaticData.App_Property.App_URL can't be
 * reached. Both the button handler and the back button replace the app's root with a new
 * NavigationPage and push MainPage onto it. Each step that may fail catches its exception, passes
 * the message to async_FirebaseEvent.SendEvent with class and method names, and swallows any error
 * from that reporting.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Obvevik
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class No_Intrenet : ContentPage
    {
        public No_Intrenet()
        {
            InitializeComponent();
            try
            {
                lblerror.Text = "No internet or PrideVia site(" + StaticData.App_Property.App_URL + ") blocked by your network";
            }
            catch(Exception ex)
            {
                try
                {
                    // The inner catch keeps a failed report from escaping, so the constructor
                    // never throws.
                    async_FirebaseEvent FirebaseEvents = new async_FirebaseEvent();
                    FirebaseEvents.SendEvent("Exception", "Class", "No_Intrenet", "Method", "No_Intrenet", "Message", ex.Message);
                }
                catch
                {

                }
            }
           
          
        }
        async void Btn_PushAsync_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The whole root is replaced, so this page is dropped rather than popped off a
                // stack.
                Application.Current.MainPage = new NavigationPage();
                Application.Current.MainPage.Navigation.PushAsync(new MainPage());
            }
            catch(Exception ex)
            {
                try
                {
                    async_FirebaseEvent FirebaseEvents = new async_FirebaseEvent();
                    FirebaseEvents.SendEvent("Exception", "Class", "No_Intrenet", "Method", "Btn_PushAsync_Clicked", "Message", ex.Message);
                }
                catch
                {

                }
            }
          
        }
        protected override bool OnBackButtonPressed()
        {
            try
            {
                Application.Current.MainPage = new NavigationPage();
                Application.Current.MainPage.Navigation.PushAsync(new MainPage());
                // Returning true marks the back press as handled, so the platform's default back
                // action does not run.
                return true;
            }
            catch (Exception ex)
            {
                try
                {
                    async_FirebaseEvent FirebaseEvents = new async_FirebaseEvent();
                    FirebaseEvents.SendEvent("Exception", "Class", "No_Intrenet", "Method", "OnBackButtonPressed", "Message", ex.Message);
                }
                catch
                {

                }
                return true;
            }
        }
    }
}
