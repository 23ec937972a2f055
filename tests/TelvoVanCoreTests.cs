/*
 * Exercises the banner and interstitial ad client against the TestServer that is set as the proxy
 * for every HTTP request. It covers stored settings, device installation info, loading and logging
 * ads, the two caches, size math, hashing, launching and dialogs. Most tests call TestServer.Serve
 * with the Inventory the server should answer from, which also clears the recorded requests, and
 * then check the path, host, query or form in server.Received. Event-based manager calls are
 * awaited through Raised. Local settings, the static caches, DisplayInformation, Launcher and
 * MessageDialog are shared by the whole process, so tests reset them first or restore them in
 * finally blocks, and the assembly turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AdServer;
using TelvoVan.Universal.WinPhone.WinRT.Core;
using TelvoVan.Universal.WinPhone.WinRT.Interstitials.Core;
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.Storage;
using Windows.System;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Xunit;

namespace Tests
{
    public class TelvoVanCoreTests
    {
        /// <summary>
        /// Bytes of a small PNG image, served as ad image data and compared byte for byte with what
        /// the managers load.
        /// </summary>
        internal static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAADCAIAAAA2iEnWAAAAEElEQVR4nGP4z8AARAwoFABE0AX7pM/egAAAAABJRU5ErkJggg==");

        internal static Dictionary<string, object> TextAd(int id, string adType = "Text")
        {
            return new Dictionary<string, object>
            {
                { "Line1", "Ad " + id }, { "AdType", adType }, { "TextAdId", id }, { "Hash", "h" + id }, { "Time", 1234 },
                { "Url", "http://advertiser.example/" + id }, { "ImageURL", "http://img.adserver.example/" + id + ".png" }, { "ShowLogo", true }
            };
        }

        /// <summary>
        /// Builds an interstitial ad entry; InterstitialAd("s1") gives Hash "hs1" and Time "ts1",
        /// the values the impression test later expects in the posted form.
        /// </summary>
        internal static Dictionary<string, object> InterstitialAd(string id)
        {
            return new Dictionary<string, object>
            {
                { "SizedAdId", id }, { "Hash", "h" + id }, { "Time", "t" + id },
                { "Url", "http://advertiser.example/" + id }, { "ImageURL", "http://img.adnetwork.example/" + id + ".png" }
            };
        }

        /// <summary>
        /// Builds a banner manager whose key, unit, test flag, OS version and screen values are the
        /// ones the request assertions look for, such as screenWidth "480" and DPI "233.00".
        /// </summary>
        private static NetworkManager BannerManager()
        {
            var manager = new NetworkManager("9.0.0.5") { AppKey = "key", AdUnitId = "unit", IsTest = true, OsVersion = "8.10" };
            // Passing false keeps the stored installation id even though the version differs, as
            // the settings test shows. "N" formats the Guid as 32 hex digits with no hyphens.
            manager.InstallationId = SettingsManager.GetSettings("8.1.0.0", false).InstallationId.ToString("N");
            manager.InstallationInfo = SettingsManager.GetInstallationInfo("app", "unit", manager.InstallationId, "UWPXAML", "9.0.0.5");
            manager.screenInformation = new ScreenInformation2 { Width = 480, Height = 800, DPI = 233, Diagonal = 4.0, ResolutionScale = 100 };
            return manager;
        }

        /// <summary>
        /// Interstitial counterpart of BannerManager, with the same OS version and screen values so
        /// the posted form can be checked against them.
        /// </summary>
        private static AdNetworkManager InterstitialManager()
        {
            var settings = InterstitialSettingsManager2.GetSettings("8.1.0.0", false);
            return new AdNetworkManager
            {
                InstallationInfo = InterstitialSettingsManager2.GetInstallationInfo(settings.InstallationId.ToString("N"), "UWPXAML", "9.0.0.5"),
                OsVersion = "8.10",
                ScreenInformation = new ScreenInformation2 { Width = 480, Height = 800, DPI = 233, Diagonal = 4.0, ResolutionScale = 100 }
            };
        }

        /// <summary>
        /// Subscribes before running act, so an event raised synchronously inside act is still
        /// caught. It waits up to ten seconds and returns the first event argument. Each call adds
        /// a new handler that is never removed, so earlier handlers on the same manager keep
        /// firing. Their TrySetResult on an already completed source returns false and does
        /// nothing.
        /// </summary>
        internal static T Raised<T>(Action<EventHandler<T>> subscribe, Action act)
        {
            var raised = new TaskCompletionSource<T>();
            subscribe((sender, e) => raised.TrySetResult(e));
            act();
            // A timeout fails the test with "event not raised" rather than hanging it.
            Assert.True(raised.Task.Wait(TimeSpan.FromSeconds(10)), "event not raised");
            return raised.Task.Result;
        }

        [Fact]
        public void SettingsAreKeptAndResetByControlVersion()
        {
            // Settings persist in LocalSettings across tests, so the container is deleted to start
            // from a fresh installation.
            ApplicationData.Current.LocalSettings.DeleteContainer("_TelvoVan");

            var created = SettingsManager.GetSettings("1", false);
            Assert.Null(created.IsInstallationReported);
            // With false, a different control version still returns the same installation id.
            Assert.Equal(created.InstallationId, SettingsManager.GetSettings("2", false).InstallationId);
            created.IsInstallationReported = true;
            created.ClickedAdId = 5;
            created.ViewMode = "Portrait";
            SettingsManager.SaveSettings(created);
            var read = SettingsManager.GetSettings("1", true);
            Assert.Equal(created.InstallationId, read.InstallationId);
            Assert.Equal(true, read.IsInstallationReported);
            Assert.Equal(5, read.ClickedAdId);
            Assert.Equal("Portrait", read.ViewMode);

            // Saving false reads back as null, so a false flag is not kept apart from an unset
            // one.
            read.IsInstallationReported = false;
            SettingsManager.SaveSettings(read);
            Assert.Null(SettingsManager.GetSettings("1", true).IsInstallationReported);

            // With true and a different version ("1" was stored), the settings are rebuilt: a new
            // installation id, and ClickedAdId goes back to null.
            var reset = SettingsManager.GetSettings("2", true);
            Assert.NotEqual(created.InstallationId, reset.InstallationId);
            Assert.Null(reset.ClickedAdId);
        }

        [Fact]
        public void InterstitialSettingsAreKeptAndResetByControlVersion()
        {
            // The interstitial settings live in the same container, so it is cleared here as well.
            ApplicationData.Current.LocalSettings.DeleteContainer("_TelvoVan");

            var created = InterstitialSettingsManager2.GetSettings("1", false);
            Assert.Equal(created.InstallationId, InterstitialSettingsManager2.GetSettings("2", false).InstallationId);
            created.IsInstallationReported = false;
            InterstitialSettingsManager2.SaveSettings(created);
            Assert.Null(InterstitialSettingsManager2.GetSettings("1", true).IsInstallationReported);
            Assert.NotEqual(created.InstallationId, InterstitialSettingsManager2.GetSettings("2", true).InstallationId);
        }

        [Fact]
        public void InstallationInfoComesFromTheDevice()
        {
            var info = SettingsManager.GetInstallationInfo("app", "unit", "id", "UWPXAML", "9.0.0.5");
            var interstitial = InterstitialSettingsManager2.GetInstallationInfo("id", "UWPXAML", "9.0.0.5");

            foreach (var installation in new[] { info, interstitial })
            {
                Assert.Equal("id", installation.InstallationId);
                Assert.Equal("9.0.0.5", installation.ControlVersion);
                Assert.Equal("StandIn", installation.DeviceManufacturer);
                Assert.Equal("Phone", installation.DeviceName);
                Assert.Equal("WindowsPhone", installation.OSPlatform);
                Assert.Equal("UWPXAML", installation.DevPlatform);
                // The preferred language is expected to be the first language in the user's
                // globalization preferences.
                Assert.Equal(Windows.System.UserProfile.GlobalizationPreferences.Languages[0], installation.PreferredLanguage);
            }
            // Only the banner variant carries app and ad unit ids; the interstitial
            // GetInstallationInfo takes neither.
            Assert.Equal("app", info.AppId);
            Assert.Equal("unit", info.AdUnitId);
        }

        [Fact]
        public void BannerManagerReportsInstallationWithDeviceAndScreen()
        {
            var server = TestServer.Serve(new Inventory());
            var manager = BannerManager();

            // ReportInstallation returns no result, so the test waits for InstallationLogCompleted
            // before reading the recorded request.
            Raised<object>(h => manager.InstallationLogCompleted += h, manager.ReportInstallation);

            var request = server.Received.Single(r => r.Path == "/Serve2/LogInstallation");
            Assert.Equal("su-x.adserver.example", request.Host);
            Assert.Equal(manager.InstallationId, request.Query["installationId"]);
            Assert.Equal("key", request.Query["appKey"]);
            Assert.Equal("unit", request.Query["hostAppId"]);
            Assert.Equal("StandIn", request.Query["deviceManufacturer"]);
            Assert.Equal("8.10", request.Query["osVersion"]);
            Assert.Equal("480", request.Query["screenWidth"]);
            // DPI 233 from BannerManager goes into the query with two decimals, as "233.00", while
            // screenWidth 480 is sent as a plain integer.
            Assert.Equal("233.00", request.Query["DPI"]);
        }

        [Fact]
        public void BannerManagerLoadsAdsAndReportsNoAdAndErrors()
        {
            var server = TestServer.Serve(new Inventory { TextAds = { TextAd(11) } });
            var manager = BannerManager();

            // AdLoaded carries the parsed ad. AdId comes from TextAdId 11, and Line2, absent from
            // the inventory entry, reads as an empty string.
            var loaded = Raised<AdLoadedEventArgs2>(h => manager.AdLoaded += h, manager.LoadNewAd).NewAd;
            Assert.Equal("Ad 11", loaded.Line1);
            Assert.Equal(string.Empty, loaded.Line2);
            Assert.Equal(11, loaded.AdId);
            Assert.True(loaded.ShowLogo);
            // IsTest = true reaches the GetAd query as the text "True".
            Assert.Equal("True", server.Received.Single(r => r.Path == "/Serve2/GetAd").Query["isTest"]);

            // LoadNewAdsFromString with a size name goes through the same AdLoaded event as
            // LoadNewAd.
            Assert.Equal(11, Raised<AdLoadedEventArgs2>(h => manager.AdLoaded += h, () => manager.LoadNewAdsFromString("Size300x50")).NewAd.AdId);

            server.Inventory = new Inventory();
            // With an empty inventory both load paths raise NoAd with this message, not
            // AdLoadingError.
            Assert.Equal("No ad is currently available", Raised<NoAdEventArgs2>(h => manager.NoAd += h, manager.LoadNewAd).Message);
            Assert.Equal("No ad is currently available", Raised<NoAdEventArgs2>(h => manager.NoAd += h, () => manager.LoadNewAdsFromString("Size300x50")).Message);

            TestServer.ThroughProxy("http://127.0.0.1:1", () =>
                Assert.NotNull(Raised<AdLoadingErrorEventArgs2>(h => manager.AdLoadingError += h, manager.LoadNewAd).Error));
        }

        [Fact]
        public void BannerManagerLoadsImagesAndLogsImpressionsAndClicks()
        {
            // The Images inventory is keyed by the ad's ImageURL, so LoadAdImage fetches exactly
            // the bytes registered for that URL.
            var ad = new TextAdInfo { AdId = 12, TextAdId = 12, Hash = "h12", Time = 99, AdType = "Image", ImageURL = "http://img.adserver.example/12.png" };
            var server = TestServer.Serve(new Inventory { Images = { { ad.ImageURL, Png } } });
            var manager = BannerManager();

            Assert.Equal(Png, Raised<ImageLoadedEventArgs2>(h => manager.ImageLoaded += h, () => manager.LoadAdImage(ad)).ImageData);

            // Clearing the recorded requests lets Single find just the request made by the next
            // call.
            server.Clear();
            Raised<object>(h => manager.AdImpressionLogCompleted += h, () => manager.LogAdImpression(ad));
            var impression = server.Received.Single(r => r.Path == "/Serve2/LogAdImpression");
            // The impression hash is the hash of the ad's Hash followed by the installation id,
            // here "h12" plus manager.InstallationId.
            Assert.Equal(HashGenerator.Generate("h12" + manager.InstallationId), impression.Query["hash"]);
            Assert.Equal("99", impression.Query["time"]);
            Assert.Equal("Image", impression.Query["adType"]);

            server.Clear();
            Raised<object>(h => manager.ClickLogCompleted += h, () => manager.LogPreviousClick(12, "Portrait", "BannerWP", "Image"));
            var click = server.Received.Single(r => r.Path == "/Serve2/LogAdClick");
            Assert.Equal("12", click.Query["textAdId"]);
            Assert.Equal("Portrait", click.Query["viewMode"]);

            // GetClickLogRequestUri only builds the URI; the banner click log uses plain http.
            var uri = manager.GetClickLogRequestUri(12, "Landscape", "Text");
            Assert.Equal("http://su-x.adserver.example/Serve2/LogAdClick", uri.GetLeftPart(UriPartial.Path));
            Assert.Contains("viewMode=Landscape", uri.Query);
        }

        [Fact]
        public async Task InterstitialManagerPostsOverHttps()
        {
            var server = TestServer.Serve(new Inventory { InterstitialAds = { InterstitialAd("s1") }, Images = { { "http://img.adnetwork.example/s1.png", Png } } });
            var manager = InterstitialManager();

            Raised<object>(h => manager.InstallationLogCompleted += h, () => manager.ReportInstallation("key"));
            var install = server.Received.Single(r => r.Path == "/ServeInt/LogInstallation");
            // Unlike the banner manager's query-string GET, the interstitial installation report
            // is a POST with capitalised form fields, sent to a separate host.
            Assert.Equal("POST", install.Method);
            Assert.Equal("su-x.adnetwork.example", install.Host);
            Assert.Equal("key", install.Form["AppKey"]);
            Assert.Equal("8.10", install.Form["OSVersion"]);
            Assert.Equal("480", install.Form["ScreenWidth"]);

            var loaded = Raised<InterstitialAdLoadedEventArgs2>(h => manager.AdLoaded += h,
                () => manager.LoadNewAd("key", "unit", ApplicationViewOrientation.Portrait, false)).NewAd;
            Assert.Equal("s1", loaded.SizedAdId);
            // A MarketplaceAppId absent from the inventory entry comes back as an empty string.
            Assert.Equal(string.Empty, loaded.MarketplaceAppId);
            // Last is used because later calls in this test also post to GetAd; the orientation is
            // sent as its name.
            Assert.Equal("Portrait", server.Received.Last(r => r.Path == "/ServeInt/GetAd").Form["ViewMode"]);

            // The async variants return the ad or bytes directly rather than through events.
            var ad = await manager.LoadNewAdAsync("key", "unit", ApplicationViewOrientation.Landscape, true);
            Assert.Equal("http://img.adnetwork.example/s1.png", ad.ImageURL);
            Assert.Equal(Png, await manager.LoadAdImageAsync(ad));
            Assert.Equal(Png, Raised<InterstitialImageLoadedEventArgs2>(h => manager.ImageLoaded += h, () => manager.LoadAdImage(ad)).ImageData);

            Raised<object>(h => manager.AdImpressionLogCompleted += h, () => manager.LogAdImpression("key", ad, "unit", ApplicationViewOrientation.Portrait, false));
            var impression = server.Received.Last(r => r.Path == "/ServeInt/LogAd");
            // Built like the banner hash: Hash "hs1" from InterstitialAd("s1") followed by the
            // installation id.
            Assert.Equal(HashGenerator.Generate("hs1" + manager.InstallationInfo.InstallationId), impression.Form["Hash"]);
            Assert.Equal("ts1", impression.Form["Time"]);

            var click = manager.GetClickLogRequestUri("key", "unit", "s1", "Portrait", false);
            // The interstitial click URI uses https, and its query carries the OS version and the
            // sized ad id.
            Assert.Equal("https://su-x.adnetwork.example/ServeInt/LogClick", click.GetLeftPart(UriPartial.Path));
            Assert.Contains("osVersion=8.10", click.Query);
            Assert.Contains("sizedAdId=s1", click.Query);
        }

        [Fact]
        public async Task InterstitialManagerReportsAFailedRequest()
        {
            TestServer.Serve(new Inventory());
            var manager = InterstitialManager();
            var errors = 0;
            manager.AdLoadingError += (sender, e) => errors++;

            // With an empty inventory and an image URL the server does not have, both async calls
            // return null.
            Assert.Null(await manager.LoadNewAdAsync("key", "unit", ApplicationViewOrientation.Portrait, false));
            Assert.Null(await manager.LoadAdImageAsync(new InterstitialAdInfo2 { ImageURL = "http://img.adnetwork.example/missing.png" }));
            // Each null result above came with one AdLoadingError, two in all.
            Assert.Equal(2, errors);
        }

        [Fact]
        public void BannerCacheHoldsOneAdForItsIntervalAndSize()
        {
            var ad = new TextAdInfo { AdId = 1 };
            // AdCache is static, so the ad cached here stays visible to any later test in the run.
            AdCache.Cache(ad, InternalAdSize.BannerWP);

            Assert.True(AdCache.IsAdAvailable(60, InternalAdSize.BannerWP));
            Assert.False(AdCache.IsAdAvailable(60, InternalAdSize.Banner300x250));
            // Even right after caching, an interval of one second reports no ad available.
            Assert.False(AdCache.IsAdAvailable(1, InternalAdSize.BannerWP));
            Assert.Same(ad, AdCache.GetAd());
            // The range allows a couple of seconds to pass between caching and this check.
            Assert.InRange(AdCache.ValidInSeconds(60), 58, 60);
            // An interval of zero gives 0, not a negative remaining time.
            Assert.Equal(0, AdCache.ValidInSeconds(0));
        }

        [Fact]
        public void InterstitialCacheExpiresAfter120SecondsAndIsTakenOnce()
        {
            var ad = new InterstitialAdInfo2();
            // GetAd hands out a wrapper whose AdInfo is the cached ad. It takes the entry out, so
            // a second GetAd returns null and IsAdAvailable turns false.
            InterstitialAdCache.Cache(ad, null);
            Assert.True(InterstitialAdCache.IsAdAvailable());
            Assert.InRange(InterstitialAdCache.ValidInSeconds(30), 28, 30);
            Assert.Same(ad, InterstitialAdCache.GetAd().AdInfo);
            Assert.False(InterstitialAdCache.IsAdAvailable());
            Assert.Null(InterstitialAdCache.GetAd());

            InterstitialAdCache.Cache(ad, null);
            // The cached entry is reached through the private static field, and its CachedOn is
            // moved 120 seconds back to age it without waiting.
            var field = typeof(InterstitialAdCache).GetField("cachedAd", BindingFlags.NonPublic | BindingFlags.Static);
            ((InterstitialCachedAd2)field.GetValue(null)).CachedOn = DateTimeOffset.Now.AddSeconds(-120);
            Assert.False(InterstitialAdCache.IsAdAvailable());
            // GetAd is called once more on the expired entry, and its result is discarded.
            InterstitialAdCache.GetAd();
        }

        [Fact]
        public void SizesFollowTheBannerAndTheScreen()
        {
            Assert.Equal(new Size(300, 250), AdSizeConverter.Convert(InternalAdSize.Banner300x250));
            Assert.Equal(new Size(480, 80), AdSizeConverter.Convert(InternalAdSize.BannerWP));
            // A value outside the enum, such as 42, converts to an empty Size.
            Assert.Equal(new Size(), AdSizeConverter.Convert((InternalAdSize)42));
            var logo = AdSizeConverter.LogoConvert(InternalAdSize.BannerWP);
            Assert.Equal(15.66, logo.Width, 2);
            Assert.Equal(10.66, logo.Height, 2);

            var display = DisplayInformation.GetForCurrentView();
            // DisplayInformation is shared, so the orientation is switched only for the check and
            // set back to Portrait in finally. BannerWP stays 480x80 in landscape.
            display.CurrentOrientation = DisplayOrientations.Landscape;
            try
            {
                Assert.Equal(new Size(480, 80), AdSizeConverter.Convert(InternalAdSize.BannerWP));
            }
            finally
            {
                display.CurrentOrientation = DisplayOrientations.Portrait;
            }

            var bounds = new Rect(0, 0, 480, 800);
            // The expected values agree with width and height as bounds times scale (480×1.5 =
            // 720, 800×1.5 = 1200) and with the diagonal as the pixel diagonal over RawDpiX
            // (√(720²+1200²) ≈ 1399.4, then /300 ≈ 4.66).
            display.RawDpiX = 300;
            try
            {
                Assert.Equal(720, ScreenHelper.GetWidth(bounds, 1.5));
                Assert.Equal(1200, ScreenHelper.GetHeight(bounds, 1.5));
                Assert.Equal(4.66, ScreenHelper.GetDiagonal(bounds, 1.5), 2);
            }
            finally
            {
                // 233 is the DPI the managers' ScreenInformation2 uses.
                display.RawDpiX = 233;
            }
        }

        [Fact]
        public void HashesAndQueryStringsAreEncoded()
        {
            // The expected value is 40 lowercase hex digits, so Generate returns the digest as a
            // lowercase hex string.
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", HashGenerator.Generate("abc"));

            var query = new QueryStringBuilder();
            Assert.Equal("", query.ToString());
            query.AddArgument("a b", "c&d");
            query.AddArgument("a b", null);
            // Spaces become "+" and "&" becomes "%26". A null value leaves an empty value after
            // "=", and repeated names are kept in order.
            Assert.Equal("a+b=c%26d&a+b=", query.ToString());
        }

        [Fact]
        public void ActionManagerLaunchesAndIgnoresTapsWithinASecond()
        {
            var actions = new ActionManager();
            Launcher.Launched.Clear();

            // The first string has no scheme, and the expected list shows that it launches
            // nothing.
            actions.DisplayWebPageFromString("advertiser.example/page");
            Thread.Sleep(1100);
            actions.DisplayStore("app-id");
            actions.DisplayWebPage(new Uri("http://advertiser.example/"));
            // Each 1100 ms sleep outlasts the one-second window, so the call after it is not
            // ignored.
            Thread.Sleep(1100);
            actions.DisplayWebPageFromString("http://advertiser.example/page");

            // DisplayWebPage right after DisplayStore is ignored as a tap within a second. Only
            // the store URI and the later http page are launched.
            Assert.Equal(new[] { "ms-windows-store:PDP?PFN=app-id", "http://advertiser.example/page" }, Launcher.Launched.Select(u => u.OriginalString));
        }

        [Fact]
        public async Task DialogHelperShowsOneWarningAtATime()
        {
            MessageDialog.Shown.Clear();
            // HoldOpen keeps a shown dialog open, so the next DisplayDialog call finds one already
            // showing.
            MessageDialog.HoldOpen = true;
            try
            {
                await DialogHelper.DisplayDialog(InternalCoveredState.Transparent, null);
                // The Resized warning is not shown because the Transparent dialog is still open.
                await DialogHelper.DisplayDialog(InternalCoveredState.Resized, null);
                Assert.Equal(new[] { "TelvoVan ad control is transparent. Make sure the control opacity is more than 0.9." }, MessageDialog.Shown);

                // Pressing the first command closes the open dialog, so the next call can show a
                // new one.
                MessageDialog.PressFirstCommand();
                await DialogHelper.DisplayDialog(InternalCoveredState.FullyVisible, null);
                Assert.StartsWith("Some element is covering", MessageDialog.Shown.Last());
            }
            finally
            {
                MessageDialog.HoldOpen = false;
                // Closes any dialog still open, so a later test does not find one showing.
                MessageDialog.PressFirstCommand();
            }
        }
    }
}
