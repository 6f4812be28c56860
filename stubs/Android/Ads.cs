// Stand-in for Google Mobile Ads (Android.Gms.Ads): a banner view that prints the unit it loads.
using System;
using Android.Content;

namespace Android.Gms.Ads
{
    public sealed class AdSize
    {
        public static AdSize Banner { get; } = new AdSize();
    }

    public sealed class AdRequest
    {
        public sealed class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdView : Android.Views.View
    {
        public AdView(Context context)
        {
        }

        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }

        public void LoadAd(AdRequest request) => Console.WriteLine("AdView: " + AdUnitId);
    }
}
