using System;
using System.Runtime.InteropServices;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    public sealed partial class InterstitialAdLoadingErrorEventArgs2
    {
        /// <summary>
        /// Event data carrying the exception raised while loading an interstitial ad.
        /// </summary>
        public InterstitialAdLoadingErrorEventArgs2([In] System.Exception error)
        {
            Error = error;
        }

        /// <summary>
        /// Gets a value that represents the loading exception
        /// </summary>
        public System.Exception Error { get; private set; }
    }
}
