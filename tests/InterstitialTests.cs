/*
 * Tests the full-screen interstitial ad, covering install reporting, loading into a shared cache,
 * showing it as a popup, taps, closing by the back button or a close area, and rotation. The
 * constructor serves one interstitial, s1, with its image, initializes the client and empties the
 * static ad cache, so every test has to load its own ad. Dispose presses back and resets the
 * showing flag so no open popup carries into the next test. TelvoVanCoreTests.Raised is given a
 * subscription and an action, and yields the args of the event that the action led to.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AdServer;
using TelvoVan.Controls.Shared.XAML.Helpers;
using TelvoVan.Universal.Controls.WinPhone.XAML;
using TelvoVan.Universal.WinPhone.WinRT.Interstitials.Core;
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.Phone.UI.Input;
using Windows.Storage;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;
using Xunit;

namespace Tests
{
    public class InterstitialTests : IDisposable
    {
        private static readonly Point AdCenter = new Point(240, 400);

        private readonly Server server;

        public InterstitialTests()
        {
            server = TestServer.Serve(new Inventory
            {
                InterstitialAds = { TelvoVanCoreTests.InterstitialAd("s1") },
                Images = { { "http://img.adnetwork.example/s1.png", TelvoVanCoreTests.Png } }
            });
            TelvoVanClient.Initialize("app-key");
            // Calls GetAd until it returns null, so no ad cached by an earlier test is served.
            while (InterstitialAdCacheHasAd())
            {
            }
            Launcher.Launched.Clear();
        }

        public void Dispose()
        {
            // Closes any popup the test left open. IsInterstitialShowing is static, and the next
            // test needs it false before it can show an ad.
            HardwareButtons.PressBack();
            TelvoVanClient.IsInterstitialShowing = false;
        }

        private static bool InterstitialAdCacheHasAd()
        {
            return TelvoVan.Universal.WinPhone.WinRT.Core.InterstitialAdCache.GetAd() != null;
        }

        [Fact]
        public void InitializeReportsTheInstallationOnce()
        {
            // Without stored settings, the installation counts as unreported.
            ApplicationData.Current.LocalSettings.DeleteContainer("_TelvoVan");
            server.Clear();

            TelvoVanClient.Initialize("app-key");
            var install = TestServer.WaitFor(() => server.Received.FirstOrDefault(r => r.Path == "/ServeInt/LogInstallation"));
            // The installation report sends AppKey in the form body.
            Assert.Equal("app-key", install.Form["AppKey"]);
            Assert.True(TestServer.WaitFor(() => InterstitialSettingsManager2.GetSettings("8.1.0.0", false).IsInstallationReported == true));

            // A second Initialize sends nothing more. The sleep gives any duplicate request time
            // to arrive before the count is checked.
            TelvoVanClient.Initialize("app-key");
            Thread.Sleep(300);
            Assert.Single(server.Received, r => r.Path == "/ServeInt/LogInstallation");
        }

        [Fact]
        public void AdIsRefusedBeforeInitialize()
        {
            // IsInitialized is static, so the finally block restores it for the other tests.
            TelvoVanClient.IsInitialized = false;
            try
            {
                // Assert.Throws matches the exact type, so the constructor must throw a plain
                // Exception.
                Assert.Throws<Exception>(() => new InterstitialAd("unit"));
            }
            finally
            {
                TelvoVanClient.IsInitialized = true;
            }
        }

        [Fact]
        public async Task LoadedAdAndImageAreCached()
        {
            var ad = new InterstitialAd("unit");
            // No ad is fresh until a load has finished.
            Assert.False(ad.IsFreshInterstitialAvailable);

            var loaded = TelvoVanCoreTests.Raised<InterstitialAdLoadedEventArgs2>(h => ad.AdLoaded += h, ad.LoadAd);

            Assert.Equal("s1", loaded.NewAd.SizedAdId);
            Assert.True(ad.IsFreshInterstitialAvailable);
            // The ad unit passed to the constructor goes out as HostAppId, and only one GetAd
            // request is made.
            Assert.Equal("unit", server.Received.Single(r => r.Path == "/ServeInt/GetAd").Form["HostAppId"]);

            Assert.True(InterstitialAdCacheHasAd());
            // With the ad cached, LoadAdAsync returns s1 again and the ad stays fresh.
            Assert.Equal("s1", (await ad.LoadAdAsync()).SizedAdId);
            Assert.True(ad.IsFreshInterstitialAvailable);
        }

        [Fact]
        public async Task FailedLoadRaisesAdLoadingError()
        {
            server.Inventory = new Inventory();
            var ad = new InterstitialAd("unit");

            Assert.NotNull(TelvoVanCoreTests.Raised<InterstitialAdLoadingErrorEventArgs2>(h => ad.AdLoadingError += h, ad.LoadAd).Error);
            Assert.False(ad.IsFreshInterstitialAvailable);

            server.Inventory = new Inventory { InterstitialAds = { TelvoVanCoreTests.InterstitialAd("s2") } };
            // After the failed load, the test expects null from LoadAdAsync even though s2 is now
            // stocked.
            Assert.Null(await ad.LoadAdAsync());
            Assert.False(ad.IsFreshInterstitialAvailable);
        }

        [Fact]
        public void ShownAdFillsFiveSixthsBelowTheStatusBarAndLogsItsImpression()
        {
            var ad = new InterstitialAd("unit");
            TelvoVanCoreTests.Raised<InterstitialAdLoadedEventArgs2>(h => ad.AdLoaded += h, ad.LoadAd);

            // Showing uses up the loaded ad, so none is fresh afterwards.
            ad.ShowAd();

            Assert.False(ad.IsFreshInterstitialAvailable);
            // These hit tests mark the image edges: x = 41 hits and 39 misses on the left, y = 97
            // hits and 95 misses at the top, and y = 735 hits and 737 misses at the bottom.
            // PixelWidth 2 is the width of the shared Png bytes.
            var shown = Assert.IsType<Image>(Window.Current.Tap(new Point(41, 97)));
            Assert.Equal(2, ((BitmapImage)shown.Source).PixelWidth);
            Assert.IsType<Image>(Window.Current.Tap(new Point(439, 735)));
            Assert.Null(Window.Current.Tap(new Point(39, 97)));
            Assert.Null(Window.Current.Tap(new Point(241, 95)));
            Assert.Null(Window.Current.Tap(new Point(241, 737)));

            var impression = TestServer.WaitFor(() => server.Received.FirstOrDefault(r => r.Path == "/ServeInt/LogAd"));
            Assert.Equal("s1", impression.Form["SizedAdId"]);
            // Showing the ad alone launches nothing.
            Assert.Empty(Launcher.Launched);

            TelvoVanCoreTests.Raised<InterstitialAdLoadedEventArgs2>(h => ad.AdClosed += h, ad.Close);
        }

        [Fact]
        public void ShowAfterAFailedLoadShowsTheNextAd()
        {
            var inventory = server.Inventory;
            server.Inventory = new Inventory();
            var ad = new InterstitialAd("unit");
            // ShowAd with no ad available raises AdLoadingError instead of showing anything.
            TelvoVanCoreTests.Raised<InterstitialAdLoadingErrorEventArgs2>(h => ad.AdLoadingError += h, ad.ShowAd);

            server.Inventory = inventory;
            // Once the inventory is back, the same object shows s1 and logs its impression.
            ad.ShowAd();

            var impression = TestServer.WaitFor(() => server.Received.FirstOrDefault(r => r.Path == "/ServeInt/LogAd"));
            Assert.Equal("s1", impression.Form["SizedAdId"]);
            TelvoVanCoreTests.Raised<InterstitialAdLoadedEventArgs2>(h => ad.AdClosed += h, ad.Close);
        }

        [Fact]
        public async Task OneInterstitialShowsAtATime()
        {
            var first = new InterstitialAd("unit");
            var second = new InterstitialAd("unit");

            Assert.Equal("s1", (await first.ShowAdAsync()).SizedAdId);
            // While the first ad is on screen, a second show returns null.
            Assert.Null(await second.ShowAdAsync());

            // The back button closes the ad and reports the press as handled.
            var closed = TelvoVanCoreTests.Raised<InterstitialAdLoadedEventArgs2>(h => first.AdClosed += h, () => Assert.True(HardwareButtons.PressBack()));
            Assert.Equal("s1", closed.NewAd.SizedAdId);
            Assert.Null(Window.Current.Tap(AdCenter));
            // Loading shows nothing, so the tap still hits nothing. Only after this can the second
            // object show.
            TelvoVanCoreTests.Raised<InterstitialAdLoadedEventArgs2>(h => first.AdLoaded += h, first.LoadAd);
            Assert.Null(Window.Current.Tap(AdCenter));
            Assert.NotNull(await second.ShowAdAsync());
            second.Close();
        }

        [Fact]
        public void TapAfterTheGuardLaunchesTheClickAndCloses()
        {
            var ad = new InterstitialAd("unit");
            var closed = 0;
            ad.AdClosed += (sender, e) => closed++;
            var sinceShown = Stopwatch.StartNew();
            ad.ShowAd();

            // A tap right after showing hits the image but launches nothing.
            Assert.IsType<Image>(Window.Current.Tap(AdCenter));
            Assert.Empty(Launcher.Launched);

            // Taps repeatedly until a launch happens, which the test expects only after at least
            // 0.95 seconds.
            var clicked = TelvoVanCoreTests.Raised<InterstitialAdClickEventArgs2>(h => ad.AdClicked += h,
                () => TestServer.WaitFor(() => Window.Current.Tap(AdCenter) != null && Launcher.Launched.Count > 0));

            Assert.True(sinceShown.Elapsed >= TimeSpan.FromSeconds(0.95));
            Assert.Equal("s1", clicked.Ad.SizedAdId);
            var click = Launcher.Launched.Single();
            // The click goes out as a launched URI to the LogClick endpoint carrying the sized ad
            // id, and the ad closes exactly once.
            Assert.Equal("https://su-x.adnetwork.example/ServeInt/LogClick", click.GetLeftPart(UriPartial.Path));
            Assert.Contains("sizedAdId=s1", click.Query);
            Assert.Equal(1, closed);
            Assert.Null(Window.Current.Tap(AdCenter));
        }

        [Fact]
        public void CloseAreaClosesAndRotationRebuildsThePopup()
        {
            var ad = new InterstitialAd("unit");
            ad.ShowAd();

            var display = DisplayInformation.GetForCurrentView();
            // Rotating to landscape while the ad is shown rebuilds the popup with the same image
            // URL.
            display.CurrentOrientation = DisplayOrientations.Landscape;
            try
            {
                // The image's left edge lies between x = 72 + 60 and x = 72 + 61 at y = 41.
                var rebuilt = Assert.IsType<Image>(Window.Current.Tap(new Point(72 + 61, 41)));
                Assert.Equal("http://img.adnetwork.example/s1.png", ((BitmapImage)rebuilt.Source).UriSource.OriginalString);
                Assert.Null(Window.Current.Tap(new Point(72 + 60, 41)));

                // A tap 10 pixels left of and below the point 606 to the right of the image's left
                // edge, at the top, lands in the close area and closes the ad.
                TelvoVanCoreTests.Raised<InterstitialAdLoadedEventArgs2>(h => ad.AdClosed += h, () => Window.Current.Tap(new Point(72 + 60.67 + 606 - 10, 41 + 10)));
                Assert.Null(Window.Current.Tap(new Point(400, 240)));
            }
            finally
            {
                // Restores portrait so later tests see the default layout.
                display.CurrentOrientation = DisplayOrientations.Portrait;
            }
        }

        [Fact]
        public async Task ImagesAreBuiltFromBytes()
        {
            // The shared Png bytes decode to a bitmap 3 pixels high, and the logo image loads with
            // a nonzero width.
            Assert.Equal(3, BitmapImageHelper.CreateBitmapImage(TelvoVanCoreTests.Png).PixelHeight);
            Assert.True((await LogoImageHelper.GetImage()).PixelWidth > 0);
        }
    }
}
