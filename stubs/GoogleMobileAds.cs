// Stand-in for Google Mobile Ads (GoogleMobileAds.Api), an ad service: not rebuilt, and no network.
// An ad loads at once, and shown counts the ads shown so that a run can see one.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class InterstitialAd
    {
        public static int shown;
        bool loaded;

        /// <summary>
        /// The ad unit id is ignored.
        /// </summary>
        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { loaded = true; }
        public bool IsLoaded() { return loaded; }
        public void Show() { if (loaded) { shown++; loaded = false; } }
    }
}
