namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    /// <summary>
    /// Information about one interstitial ad.
    /// </summary>
    internal sealed class InterstitialAdInfo2
    {

    }
}
