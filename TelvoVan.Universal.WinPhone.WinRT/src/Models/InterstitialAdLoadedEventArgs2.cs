using System.Runtime.InteropServices;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    public sealed partial class InterstitialAdLoadedEventArgs2
    {
        /// <summary>
        /// Event data carrying the newly loaded interstitial ad.
        /// </summary>
        public InterstitialAdLoadedEventArgs2([In] InterstitialAdInfo2 newAd)
        {
            NewAd = newAd;
        }

        /// <summary>
        /// Gets a value that represents the loaded ad
        /// </summary>
        public InterstitialAdInfo2 NewAd { get; private set; }
    }
}
