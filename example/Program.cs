// An app's part: calls the SDKs the way a phone app would, through the stand-in ad server that
// the proxy setting (http_proxy, https_proxy) points at.
using System;
using System.Threading;
using System.Threading.Tasks;
using BravaNor;
using BravaNor.Libs.Helpers;
using BravaNor.Models;
using TelvoVan.Universal.Controls.WinPhone.XAML;
using Windows.Foundation;
using Windows.System;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

/// <summary>
/// Drives both SDKs in turn, SyreVex first, then a TelvoVan interstitial, then a TelvoVan banner,
/// printing what each reports.
/// </summary>
public static class Program
{
    public static async Task Main()
    {
        AdManager.Init("demo-app", "demo-key");
        Thread.Sleep(1000);
        Console.WriteLine("SyreVex wall link: " + AdManager.GetWallWebLink());
        // Reads the campaign list straight from the REST URL and parses it as a list of Campaign,
        // using the same app id and key that were passed to Init.
        var campaigns = await new HttpHelper(10).GetDataFromJsonWeb<Campaign>("http://ads.sdkhost.example/syrevex/REST/v1/campaigns/?format=json&aid=demo-app&akey=demo-key");
        foreach (var campaign in campaigns)
        {
            Console.WriteLine("SyreVex campaign {0}: {1} for {2}", campaign.ID, campaign.AdHeaderText, campaign.NewAppPriceStr);
        }

        TelvoVanClient.Initialize("demo-app-key");
        var interstitial = new InterstitialAd("demo-unit");
        interstitial.AdLoaded += (sender, e) => Console.WriteLine("TelvoVan interstitial loaded: " + e.NewAd.SizedAdId);
        interstitial.AdLoadingError += (sender, e) => Console.WriteLine("TelvoVan interstitial error: " + e.Error.Message);
        interstitial.AdClicked += (sender, e) => Console.WriteLine("TelvoVan interstitial clicked: " + e.Ad.Url);
        interstitial.AdClosed += (sender, e) => Console.WriteLine("TelvoVan interstitial closed");
        // The ad is loaded before it is shown; after 1.5 seconds of showing, the tap at (240, 400)
        // goes to the window, and Launcher.Launched then lists what that tap opened.
        await interstitial.LoadAdAsync();
        interstitial.ShowAd();
        Thread.Sleep(1500);
        Window.Current.Tap(new Point(240, 400));
        Console.WriteLine("The phone opened: " + string.Join(", ", Launcher.Launched));

        // The banner is placed in a page set as the window content and given four seconds before
        // the content is cleared, so its AdLoaded or AdLoadingError output has to appear in that
        // time.
        var banner = new AdControl { AppKey = "demo-app-key", AdUnitId = "demo-banner" };
        banner.AdLoaded += (sender, e) => Console.WriteLine("TelvoVan banner shows: {0} / {1} / {2} / {3}", e.NewAd.Line1, e.NewAd.Line2, e.NewAd.Line3, e.NewAd.Line4);
        banner.AdLoadingError += (sender, e) => Console.WriteLine("TelvoVan banner error: " + e.Error.Message);
        var page = new Page { Content = new Grid { Background = new SolidColorBrush(Colors.White), Children = { banner } } };
        Window.Current.Content = new Frame { Content = page };
        Thread.Sleep(4000);
        Window.Current.Content = null;
    }
}
