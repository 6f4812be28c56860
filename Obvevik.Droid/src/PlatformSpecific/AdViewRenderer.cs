/*
 * Renders the shared AdControlView on Android as a banner-sized AdView. When the element first
 * attaches, OnElementChanged builds the native view through CreateNativeAdControl, which picks a
 * random ad unit id, copies it back to the element, sizes the view to wrap content and requests an
 * ad. Exceptions along this path are caught and swallowed.
 */
using System;
using System.Linq;
using Obvevik;
using Obvevik.Controls;
using Obvevik.Droid.PlatformSpecific;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Gms.Ads;

[assembly: ExportRenderer(typeof(AdControlView), typeof(AdViewRenderer))]
namespace Obvevik.Droid.PlatformSpecific
{
    [Obsolete]
    public class AdViewRenderer : ViewRenderer<AdControlView, AdView>
    {
        string adUnitId = string.Empty;
        AdSize adSize = AdSize.Banner;
        AdView adView;
        /// <summary>
        /// Returns the cached view on later calls, so the unit id is chosen only once per renderer.
        /// </summary>
        private AdView CreateNativeAdControl()
        {
            if (adView != null)
            {
                return adView;
            }
            try
            {
                // Ordering by fresh GUIDs shuffles the list. An empty list gives null, whose Trim
                // throws and lands in the fallback catch.
                string adUnit = StaticData.AdUnits_List.OrderBy(n => Guid.NewGuid()).FirstOrDefault();
                // Blank or whitespace-only entries also get the fallback id.
                if (adUnit.Trim() != "")
                {
                    adUnitId = adUnit;
                }
                else
                {
                    adUnitId = "ca-app-pub-0000000000000000/0000000000";
                }
                
            }
            catch
            {
                adUnitId = "ca-app-pub-0000000000000000/0000000000";
            }
            try
            {
                // Failures writing the id back are ignored, so the view is still built.
                Element.adUnitId = adUnitId;
            }
            catch
            {
            }

            try
            {
                adView = new AdView(Forms.Context)
                {
                    AdSize = this.adSize,
                    AdUnitId = this.adUnitId,
                                             
                };

                adView.LayoutParameters = new Android.Widget.LinearLayout.LayoutParams(
                    Android.Widget.LinearLayout.LayoutParams.WrapContent,
                    Android.Widget.LinearLayout.LayoutParams.WrapContent
                );

                adView.LoadAd(new AdRequest.Builder().Build());

                return adView;

            }
            catch (Exception)
            {
                   
                // Returns whatever adView held when the failure occurred, which is null if
                // construction itself threw.
                return adView;
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<AdControlView> e)
        {
            try
            {
                base.OnElementChanged(e);

                if (Control == null)
                {
                    CreateNativeAdControl();
                    SetNativeControl(adView);
                }
            }
            catch { }
        }
    }
}
