/*
 * Pairs an ad's info with its loaded bitmap and the time it was cached.
 */
using Windows.UI.Xaml.Media.Imaging;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed class InterstitialCachedAd2
    {
        public InterstitialAdInfo2 AdInfo { get; set; }
        public System.DateTimeOffset CachedOn { get; set; }
        public BitmapImage Image { get; set; }
    }
}
