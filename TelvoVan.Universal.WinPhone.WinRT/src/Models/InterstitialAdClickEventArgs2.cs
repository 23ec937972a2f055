using System.Runtime.InteropServices;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    public sealed partial class InterstitialAdClickEventArgs2
    {
        /// <summary>
        /// Event data for a clicked interstitial ad.
        /// </summary>
        public InterstitialAdClickEventArgs2([In] InterstitialAdInfo2 ad)
        {
            Ad = ad;
        }

        /// <summary>
        /// Gets a value that represents the ad that got clicked
        /// </summary>
        public InterstitialAdInfo2 Ad { get; private set; }
    }
}
