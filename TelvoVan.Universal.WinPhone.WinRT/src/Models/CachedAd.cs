/*
 * Pairs a loaded ad with its size and the time it was cached.
 */
using System;


namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed class CachedAd
    {
        public DateTimeOffset CachedOn { get; set; }
        public TextAdInfo AdInfo { get; set; }
        public InternalAdSize Size { get; set; }
    }
}
