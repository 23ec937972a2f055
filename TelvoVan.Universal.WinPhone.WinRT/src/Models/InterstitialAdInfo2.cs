/*
 * Holds one interstitial ad's data as plain settable strings, including its ids, URLs, hash and
 * times, with no validation.
 */
namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    public sealed class InterstitialAdInfo2
    {
        public string MarketplaceAppId { get; set; }
        public string Url { get; set; }
        public string Hash { get; set; }
        public string SizedAdId { get; set; }
        public string UpdatedOn { get; set; }
        public string ImageURL { get; set; }
        public string Time { get; set; }
    }
}
