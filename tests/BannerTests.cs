using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AdServer;
using TelvoVan.Controls.Shared.XAML.Helpers;
using TelvoVan.Helpers;
using TelvoVan.Universal.Controls.WinPhone.XAML;
using TelvoVan.Universal.Controls.WinPhone.XAML.Tracking;
using TelvoVan.Universal.WinPhone.WinRT.Core;
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Windows.Foundation;
using Windows.Storage;
using Windows.System;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Xunit;

namespace Tests
{
    public class BannerTests : IDisposable
    {
        /// <summary>
        /// Tap point in the middle of the placed ad, used wherever a test clicks the ad.
        /// </summary>
        private static readonly Point AdCenter = new Point(240, 400);
        /// <summary>
        /// Tap point five pixels up and left of (320, 700), where the logo tap lands.
        /// </summary>
        private static readonly Point Logo = new Point(160 + 160 - 5, 100 + 600 - 5);

        /// <summary>
        /// Tests replace this server's Inventory or clear its Received log to change what later
        /// requests see or check.
        /// </summary>
        private readonly Server server;
        /// <summary>
        /// Every placed control goes into this one grid, so a test that places a second time first
        /// clears the window content and these children.
        /// </summary>
        private readonly Grid layoutRoot = new Grid { Background = new SolidColorBrush(Windows.UI.Colors.White) };

        public BannerTests()
        {
            server = TestServer.Serve(new Inventory
            {
                TextAds = { TelvoVanCoreTests.TextAd(1), TelvoVanCoreTests.TextAd(2) },
                Images = { { "http://img.adserver.example/3.png", TelvoVanCoreTests.Png } }
            });
            // Without this reset a control could get the ad cached by an earlier test instead of
            // requesting one.
            ClearAdCache();
            // Tracking state is static, and TrackingReportsTheInstallation leaves it at
            // DoneReporting, which would otherwise carry into the next test.
            TrackingManager.State = TrackingState.Idle;
            Launcher.Launched.Clear();
            MessageDialog.Shown.Clear();
        }

        private static void ClearAdCache()
        {
            // Nulls the private static cachedAd field by reflection. While it is set, a newly
            // placed control reuses the cached ad without a GetAd request, as
            // RefreshLoadsANewAdAndMovesTheTapTargetTwoSecondsLater checks.
            typeof(AdCache).GetField("cachedAd", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public void Dispose()
        {
            // Removes the placed controls from the window so nothing from this test stays in the
            // visual tree.
            Window.Current.Content = null;
        }

        /// <summary>
        /// Gives every control the app key "key" and the ad unit "unit" that the request checks
        /// expect. setUp runs before the control joins the tree, so the handlers and properties it
        /// sets are already in place when the control enters it.
        /// </summary>
        private AdControl Place(Action<AdControl> setUp = null)
        {
            var control = new AdControl { AppKey = "key", AdUnitId = "unit" };
            if (setUp != null)
            {
                setUp(control);
            }
            layoutRoot.Children.Add(control);
            Window.Current.Content = new Frame { Content = new Page { Content = layoutRoot } };
            return control;
        }

        /// <summary>
        /// Depth-first search of the visual tree for the first element of type T with the given
        /// name. The root itself is checked first, and the result is null when nothing matches.
        /// </summary>
        private static T Part<T>(DependencyObject root, string name) where T : FrameworkElement
        {
            var found = root as T;
            if (found != null && found.Name == name)
            {
                return found;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
            {
                found = Part<T>(VisualTreeHelper.GetChild(root, i), name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static T Next<T>(Queue<T> events)
        {
            // Polls the queue every 20 ms for up to 25 seconds and throws TimeoutException if
            // nothing arrives, so a missing event fails the test instead of hanging it.
            var deadline = DateTime.UtcNow.AddSeconds(25);
            while (DateTime.UtcNow < deadline)
            {
                // Handlers enqueue under this same lock, possibly from another thread, so the
                // Count check and the Dequeue must both hold it.
                lock (events)
                {
                    if (events.Count > 0)
                    {
                        return events.Dequeue();
                    }
                }
                Thread.Sleep(20);
            }
            throw new TimeoutException("event not raised");
        }

        /// <summary>
        /// Subscribes a handler that enqueues each event's args, then returns the queue. Events
        /// raised while subscribe is still running, such as those that follow Place adding the
        /// control to the tree, are caught as well.
        /// </summary>
        private static Queue<T> Record<T>(Action<EventHandler<T>> subscribe)
        {
            var events = new Queue<T>();
            subscribe((sender, e) => { lock (events) { events.Enqueue(e); } });
            return events;
        }

        [Fact]
        public void PlacedControlReportsInstallOnceAndShowsATextAd()
        {
            // Deleting the settings container makes the installation look unreported, so this
            // placement should log it.
            ApplicationData.Current.LocalSettings.DeleteContainer("_TelvoVan");
            AdControl control = null;
            var loaded = Record<AdLoadedEventArgs2>(h => Place(c => { control = c; c.AdLoaded += h; }));

            Assert.Equal("Ad 1", Next(loaded).NewAd.Line1);
            Assert.Equal("Ad 1", Part<TextBlock>(control, "Line1").Text);
            // The text ad has no second line here, so Line2 is empty and the image part stays
            // collapsed.
            Assert.Equal(string.Empty, Part<TextBlock>(control, "Line2").Text);
            Assert.Equal(Visibility.Collapsed, Part<Image>(control, "ImageAd").Visibility);
            // The installation log carries the ad unit id as hostAppId.
            var install = TestServer.WaitFor(() => server.Received.FirstOrDefault(r => r.Path == "/Serve2/LogInstallation"));
            Assert.Equal("unit", install.Query["hostAppId"]);
            var request = server.Received.First(r => r.Path == "/Serve2/GetAd");
            // The GetAd request carries the app key together with the OS version and the screen
            // width.
            Assert.Equal("key", request.Query["appKey"]);
            Assert.Equal("8.10", request.Query["osVersion"]);
            Assert.Equal("480", request.Query["screenWidth"]);
            // The reported flag is persisted, which is what keeps the next placement from logging
            // the installation again.
            Assert.True(TestServer.WaitFor(() => SettingsManager.GetSettings("8.1.0.0", false).IsInstallationReported == true));

            // Second placement: after the window and grid are cleared, only GetAd may be sent.
            Window.Current.Content = null;
            layoutRoot.Children.Clear();
            server.Clear();
            Place();
            TestServer.WaitFor(() => server.Received.FirstOrDefault(r => r.Path == "/Serve2/GetAd"));
            Assert.DoesNotContain(server.Received, r => r.Path == "/Serve2/LogInstallation");
        }

        [Fact]
        public void ImageAdIsShownFromItsImage()
        {
            // Ad 3 is the one id for which the constructor stocks an image.
            var imageAd = TelvoVanCoreTests.TextAd(3, "Image");
            server.Inventory.TextAds = new List<Dictionary<string, object>> { imageAd };
            AdControl control = null;
            var loaded = Record<AdLoadedEventArgs2>(h => Place(c => { control = c; c.AdLoaded += h; }));

            Assert.Equal("Image", Next(loaded).NewAd.AdType);
            var image = Part<Image>(control, "ImageAd");
            Assert.Equal(Visibility.Visible, image.Visibility);
            // Height 3 is the height of the shared Png bytes, as
            // InterstitialTests.ImagesAreBuiltFromBytes also checks.
            Assert.Equal(3, ((BitmapImage)image.Source).PixelHeight);
            Assert.Equal(Visibility.Collapsed, Part<Border>(control, "TextAd").Visibility);
        }

        [Fact]
        public void NoAdAndFailuresAreReported()
        {
            // An empty inventory makes GetAd answer with no ad.
            server.Inventory = new Inventory();
            var noAd = Record<NoAdEventArgs2>(h => Place(c => c.NoAd += h));
            Assert.Equal("No ad is currently available", Next(noAd).Message);

            Window.Current.Content = null;
            layoutRoot.Children.Clear();
            // Using loopback port 1 as the proxy makes the request fail to connect, which should
            // raise AdLoadingError. With CollapseOnError set, the control then collapses.
            TestServer.ThroughProxy("http://127.0.0.1:1", () =>
            {
                AdControl control = null;
                var errors = Record<AdLoadingErrorEventArgs2>(h => Place(c => { control = c; c.CollapseOnError = true; c.AdLoadingError += h; }));
                Assert.NotNull(Next(errors).Error);
                Assert.Equal(Visibility.Collapsed, control.Visibility);
            });
        }

        [Fact]
        public void RefreshLoadsANewAdAndMovesTheTapTargetTwoSecondsLater()
        {
            // Only Ad 1 gets a store app id, so a launch of its store page shows which ad a tap
            // reached.
            server.Inventory.TextAds[0]["MarketplaceAppId"] = "store-app-1";
            AdControl control = null;
            var loaded = Record<AdLoadedEventArgs2>(h => Place(c => { control = c; c.RefreshInterval = 5; c.AdLoaded += h; }));
            // The requested interval of 5 is read back as 20.
            Assert.Equal(20, control.RefreshInterval);
            Assert.Equal("Ad 1", Next(loaded).NewAd.Line1);

            // A second control without a key or unit still gets Ad 1 from the cache, and the
            // server sees only one GetAd.
            var second = new AdControl();
            var cached = Record<AdLoadedEventArgs2>(h => second.AdLoaded += h);
            layoutRoot.Children.Add(second);
            Assert.Equal("Ad 1", Next(cached).NewAd.Line1);
            Assert.Single(server.Received, r => r.Path == "/Serve2/GetAd");
            layoutRoot.Children.Remove(second);

            // Subscribed before the refresh so that the click on Ad 2 is recorded.
            var clicks = Record<AdClickEventArgs2>(h => control.AdClick += h);
            Assert.Equal("Ad 2", Next(loaded).NewAd.Line1);
            Window.Current.Tap(AdCenter);
            Assert.Equal("Ad 2", Next(clicks).Ad.Line1);
            Assert.NotNull(TestServer.WaitFor(() => server.Received.FirstOrDefault(r => r.Path == "/Serve2/LogAdImpression" && r.Query["adId"] == "2")));
            // Taps again until a second URI is launched. Launched[0] is Ad 1's store page, so the
            // tap made right after the refresh still reached Ad 1. Only a later tap opens Ad 2's
            // click-logging URL with textAdId=2.
            Assert.True(TestServer.WaitFor(() => Window.Current.Tap(AdCenter) != null && Launcher.Launched.Count > 1));

            Assert.Equal("ms-windows-store:PDP?PFN=store-app-1", Launcher.Launched[0].OriginalString);
            Assert.Equal("http://su-x.adserver.example/Serve2/LogAdClick", Launcher.Launched[1].GetLeftPart(UriPartial.Path));
            Assert.Contains("textAdId=2", Launcher.Launched[1].Query);
        }

        [Fact]
        public void StoreClickIsLoggedOnTheNextLoadAndLogoOpensItsPage()
        {
            server.Inventory.TextAds[0]["MarketplaceAppId"] = "store-app-1";
            AdControl control = null;
            var loaded = Record<AdLoadedEventArgs2>(h => Place(c => { control = c; c.AdLoaded += h; }));
            Next(loaded);

            // Tapping an ad that has a store app id stores its id as ClickedAdId. The LogAdClick
            // request for it only follows on the next placement.
            Window.Current.Tap(AdCenter);
            Assert.Equal(1, SettingsManager.GetSettings("8.1.0.0", false).ClickedAdId);
            Thread.Sleep(1100);
            Window.Current.Tap(Logo);
            // The logo opens a web page with fixed tracking parameters, launched after the store
            // page.
            Assert.Equal(new[] { "ms-windows-store:PDP?PFN=store-app-1", "http://www.telvovan.example/?utm_source=win8sdkxaml&utm_medium=logo&utm_campaign=win8sdk" },
                Launcher.Launched.Select(u => u.OriginalString));

            Window.Current.Content = null;
            layoutRoot.Children.Clear();
            // The new control's load sends the pending LogAdClick for ad 1, and ClickedAdId is
            // then cleared.
            Place();
            var click = TestServer.WaitFor(() => server.Received.FirstOrDefault(r => r.Path == "/Serve2/LogAdClick"));
            Assert.Equal("1", click.Query["textAdId"]);
            Assert.True(TestServer.WaitFor(() => SettingsManager.GetSettings("8.1.0.0", false).ClickedAdId == null));
        }

        [Fact]
        public void ImpressionIsLoggedWhenTheAdIsVisible()
        {
            Place();

            // A fully visible control showing Ad 1 gets an impression logged for adId 1.
            var impression = TestServer.WaitFor(() => server.Received.FirstOrDefault(r => r.Path == "/Serve2/LogAdImpression"));

            Assert.Equal("1", impression.Query["adId"]);
            Assert.Equal("1234", impression.Query["time"]);
        }

        [Fact]
        public void CoveredAdLogsNoImpressionAndWarnsInTestMode()
        {
            // A 50 by 50 opaque square, offset (150, 90) from the grid's top-left corner, laid
            // over part of the ad.
            var cover = new Border { Background = new SolidColorBrush(Windows.UI.Colors.Black), Width = 50, Height = 50, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(150, 90, 0, 0) };
            AdControl control = null;
            // IsTest makes the detected cover produce a warning dialog in addition to the events.
            var covered = Record<AdCoveredEventArgs>(h => Place(c => { control = c; c.IsTest = true; c.AdCovered += h; }));
            var errors = Record<AdLoadingErrorEventArgs2>(h => control.AdLoadingError += h);
            // HoldOpen keeps the warning dialog open so its text can be read. The finally block
            // releases and dismisses it even when an assertion fails.
            MessageDialog.HoldOpen = true;
            try
            {
                layoutRoot.Children.Add(cover);

                Assert.Same(cover, Next(covered).CulpritElement);
                Assert.Equal("Ad control is hidden by other control or invisible", Next(errors).Error.Message);
                Assert.StartsWith("Some element is covering", TestServer.WaitFor(() => MessageDialog.Shown.FirstOrDefault()));
                // The private loggingTimer, read by reflection, must be stopped, so no impression
                // is logged while the ad is covered.
                Assert.False(((DispatcherTimer)typeof(AdControl).GetField("loggingTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control)).IsEnabled);
                // Three children is one more than the control and cover this test added, matching
                // the obstruction detector test.
                Assert.Equal(3, layoutRoot.Children.Count);
                Assert.DoesNotContain(server.Received, r => r.Path == "/Serve2/LogAdImpression");
            }
            finally
            {
                MessageDialog.HoldOpen = false;
                MessageDialog.PressFirstCommand();
            }
        }

        [Fact]
        public void TransparentOrOffScreenAdLogsNoImpression()
        {
            // Half opacity alone counts as not visible and should raise AdLoadingError.
            var errors = Record<AdLoadingErrorEventArgs2>(h => Place(c => { c.Opacity = 0.5; c.AdLoadingError += h; }));
            Next(errors);

            Window.Current.Content = null;
            layoutRoot.Children.Clear();
            // Clearing the cache makes the second control load its own ad instead of reusing the
            // first one.
            ClearAdCache();
            // A top margin of 700 moves the control down far enough to count as off screen.
            errors = Record<AdLoadingErrorEventArgs2>(h => Place(c => { c.Margin = new Thickness(0, 700, 0, 0); c.AdLoadingError += h; }));
            Next(errors);

            Assert.DoesNotContain(server.Received, r => r.Path == "/Serve2/LogAdImpression");
        }

        [Fact]
        public void TrackingReportsTheInstallation()
        {
            // With no stored settings, StartTracking reports the installation by itself.
            ApplicationData.Current.LocalSettings.DeleteContainer("_TelvoVan");

            TrackingManager.StartTracking("app");

            Assert.Equal(TrackingState.DoneReporting, TrackingManager.State);
            var install = TestServer.WaitFor(() => server.Received.FirstOrDefault(r => r.Path == "/Serve2/LogInstallation"));
            // The installation id is the persisted Guid in "N" form: 32 hex digits with no
            // hyphens.
            Assert.Equal(SettingsManager.GetSettings("8.1.0.0", false).InstallationId.ToString("N"), install.Query["installationId"]);

            // Even after the settings are deleted again, the control logs no installation while
            // the tracking state stays DoneReporting from StartTracking.
            ApplicationData.Current.LocalSettings.DeleteContainer("_TelvoVan");
            server.Clear();
            Place();
            TestServer.WaitFor(() => server.Received.FirstOrDefault(r => r.Path == "/Serve2/GetAd"));
            Assert.DoesNotContain(server.Received, r => r.Path == "/Serve2/LogInstallation");
        }

        [Fact]
        public void ObstructionDetectorFindsScaledAndCoveredElements()
        {
            var target = new Border { Width = 100, Height = 50 };
            // Four transparent 10 by 10 markers pinned to the corners. i % 2 picks left or right
            // and i < 2 picks top or bottom, so markers 0 to 3 are top-left, top-right,
            // bottom-left and bottom-right.
            var markers = Enumerable.Range(0, 4).Select(i => new Border
            {
                Background = new SolidColorBrush(Windows.UI.Colors.Transparent), Width = 10, Height = 10,
                HorizontalAlignment = i % 2 == 0 ? HorizontalAlignment.Left : HorizontalAlignment.Right,
                VerticalAlignment = i < 2 ? VerticalAlignment.Top : VerticalAlignment.Bottom
            }).ToList();
            var targetGrid = new Grid { Width = 100, Height = 50 };
            markers.ForEach(m => targetGrid.Children.Add(m));
            target.Child = targetGrid;
            layoutRoot.Children.Add(target);
            Window.Current.Content = new Frame { Content = new Page { Content = layoutRoot } };
            FrameworkElement culprit;

            Assert.False(ObstructionDetector.IsElementScaled(target));
            // With nothing on top, no marker is covered. The last argument is false here and true
            // in the next check.
            Assert.False(ObstructionDetector.IsElementObstructed(target, markers[0], markers[1], markers[2], markers[3], out culprit, false));

            // The grid is added after the target, so it draws above it. Centred in the same parent
            // at 120 by 60, it covers all four corners of the 100 by 50 target.
            var cover = new Grid { Background = new SolidColorBrush(Windows.UI.Colors.Red), Width = 120, Height = 60 };
            layoutRoot.Children.Add(cover);
            Assert.True(ObstructionDetector.IsElementObstructed(target, markers[0], markers[1], markers[2], markers[3], out culprit, true));
            Assert.Same(cover, culprit);
            // The call with true leaves one extra child in the grid, which makes three together
            // with the target and the cover.
            Assert.Equal(3, layoutRoot.Children.Count);

            // A 2x scale on an ancestor makes the target count as scaled.
            layoutRoot.RenderTransform = new ScaleTransform { ScaleX = 2, ScaleY = 2 };
            Assert.True(ObstructionDetector.IsElementScaled(target));
            layoutRoot.RenderTransform = null;
        }

        [Fact]
        public void RectInsideRectAllowsATenthOfTheInnerSize()
        {
            // Each inner rect is 100 by 50, so the allowed overhang is under 10 horizontally and
            // under 5 vertically.
            var outer = new Rect(0, 0, 480, 800);

            // Overhangs of 9 to the left and 4 above pass, while 10 to the left fails, so the
            // bound is strict.
            Assert.True(outer.IsRectInsideRectApprox(new Rect(-9, -4, 100, 50)));
            Assert.False(outer.IsRectInsideRectApprox(new Rect(-10, 0, 100, 50)));
            // The right edge 389 + 100 = 489 overhangs 480 by 9 and passes, while 390 gives 10 and
            // fails. The bottom edge 755 + 50 = 805 overhangs 800 by 5 and fails.
            Assert.True(outer.IsRectInsideRectApprox(new Rect(389, 754, 100, 50)));
            Assert.False(outer.IsRectInsideRectApprox(new Rect(390, 754, 100, 50)));
            Assert.False(outer.IsRectInsideRectApprox(new Rect(389, 755, 100, 50)));
        }
    }
}
