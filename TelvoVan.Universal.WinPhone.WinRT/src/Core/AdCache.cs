/*
 * Holds the single most recent ad, with its size and the time it was cached, in process-wide
 * static state. Callers store an ad with Cache and check its freshness and size with IsAdAvailable
 * before reading it with GetAd. ValidInSeconds reports how long the entry has left.
 */
using TelvoVan.Universal.WinPhone.WinRT.Models;
using System;
using System.Runtime.InteropServices;
using Windows.Foundation.Metadata;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    [MarshalingBehaviorAttribute(MarshalingType.Agile)]
    [ThreadingAttribute(ThreadingModel.Both)]
    [VersionAttribute(150994949u)]
    [Static(typeof(IAdCacherStatic), 150994949u)]
    internal static class AdCache
    {
        private static CachedAd cachedAd;
        private static readonly object thisLock = new object();

        public static TextAdInfo GetAd()
        {
            lock (thisLock)
            {
                return cachedAd.AdInfo;
            }
        }

        public static void Cache([In] TextAdInfo textAdInfo, [In] InternalAdSize size)
        {
            lock (thisLock)
            {
                var ad = new CachedAd();
                ad.Size = size;
                ad.AdInfo = textAdInfo;
                ad.CachedOn = DateTimeOffset.Now;
                cachedAd = ad;
            }
        }

        public static bool IsAdAvailable([In] int refreshInterval, [In] InternalAdSize adSize)
        {
            if (cachedAd == null)
            {
                return false;
            }
            // The entry counts as expired one second early. With a 30-second interval, an ad
            // cached at time T stops being available from T+29 s.
            var timeout = cachedAd.CachedOn.AddSeconds(refreshInterval - 1);
            if (DateTimeOffset.Now.CompareTo(timeout) >= 0)
            {
                return false;
            }
            return cachedAd.Size == adSize;
        }

        public static int ValidInSeconds([In] int refreshInterval)
        {
            // Requires an ad cached earlier, since cachedAd is dereferenced. The cast truncates to
            // whole seconds, and a timeout already passed is clamped to 0.
            var timeout = cachedAd.CachedOn.AddSeconds(refreshInterval);
            var valid = (int)(timeout - DateTimeOffset.Now).TotalSeconds;
            if (valid <= 0) return 0;
            return valid;
        }
    }
}
