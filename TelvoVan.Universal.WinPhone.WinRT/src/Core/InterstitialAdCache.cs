using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.System;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.Phone.UI.Input;
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Windows.Graphics.Display;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    internal static class InterstitialAdCache
    {
        /// <summary>
        /// Holds at most one ad. Each Cache call replaces whatever was stored before.
        /// </summary>
        private static InterstitialCachedAd2 cachedAd;
        private static readonly object ThisLock = new object();
        //
        // Summary:
        //     Returns the cached ad or null and clears the cache

        public static InterstitialCachedAd2 GetAd()
        {
            lock (ThisLock)
            {
                // Reading and clearing happen under the same lock, so two callers never both
                // receive the same ad.
                var ad = cachedAd;
                cachedAd = null;
                return ad;
            }
        }
        //
        // Summary:
        //     Caches ad for fixed amount of seconds Reading is not locked since InterstitialAdCache
        //     can hold only one ad at the time which is getting continuously replaced by new
        //     ad
        public static void Cache(InterstitialAdInfo2 interstitialAdInfo, BitmapImage bitmapImage)
        {
            lock (ThisLock)
            {
                // Stamped with the current local time. Expiry and remaining validity are both
                // measured from this instant.
                cachedAd = new InterstitialCachedAd2
                {
                    AdInfo = interstitialAdInfo,
                    CachedOn = DateTimeOffset.Now,
                    Image = bitmapImage
                };
            }
        }
        //
        // Summary:
        //     Checks if there is an ad ready and unexpired

        //
        // Returns:
        //     Availability

        public static bool IsAdAvailable()
        {
            var ad = cachedAd;
            if (ad == null)
            {
                return false;
            }

            // Fixed 120-second lifetime, independent of any refresh interval. For example, an ad
            // cached at 10:00:00 expires at 10:02:00.
            var expireOn = ad.CachedOn.AddSeconds(120);

            // At exactly the expiry instant, the ad already counts as unavailable.
            if (DateTimeOffset.Now.CompareTo(expireOn) >= 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        //
        // Summary:
        //     Calculates for how many seconds will cached ad be valid
        public static int ValidInSeconds(int refreshInterval)
        {
            // Uses the caller's interval, not the 120-second limit. For example, with an interval
            // of 60 and an ad cached 45.7 s ago, 14.3 s remain, which truncates to 14.
            var validDate = cachedAd.CachedOn.AddSeconds(refreshInterval);
            var validTimeSpan = validDate - DateTimeOffset.Now;
            int validInSeconds = (int)validTimeSpan.TotalSeconds;
            // Once the interval has passed, the result is 0 and never negative.
            if (validInSeconds > 0) return validInSeconds; else return 0;
        }
    }
}
