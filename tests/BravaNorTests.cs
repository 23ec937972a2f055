/*
 * Tests a second ad SDK. It covers AdManager's install and session reporting, which is recorded in
 * the application's local settings, along with the wall link, the device id, the network check,
 * the HTTP helpers, the string utilities, resolution-based image choice and view model
 * notifications. Tests that reach the network start a local server with TestServer.Serve, and some
 * route requests through an unreachable proxy to force failures. Tests that change process-wide
 * culture or display scale put it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using AdServer;
using BravaNor;
using BravaNor.Libs.Helpers;
using BravaNor.Models;
using BravaNor.ViewModels;
using BravaNor.ViewModels.Items;
using Windows.Graphics.Display;
using Windows.Storage;
using Windows.UI.Xaml;
using Xunit;

namespace Tests
{
    public class BravaNorTests
    {
        /// <summary>
        /// Shortcut to the local settings values where AdManager keeps its install flag and launch
        /// count.
        /// </summary>
        private static Windows.Foundation.Collections.PropertySet Settings { get { return ApplicationData.Current.LocalSettings.Values; } }

        [Fact]
        public void InitReportsInstallThenFirstSessionAndLaterSessions()
        {
            var server = TestServer.Serve(new Inventory());
            // An empty settings store makes this Init look like a first launch.
            ApplicationData.Current.LocalSettings.Values.Clear();

            AdManager.Init("app-1", "key-1");

            // Once the session stat has arrived, the first recorded request is expected to be the
            // install report.
            var session = TestServer.WaitFor(() => server.Received.FirstOrDefault(r => r.Path == "/syrevex/Tracking/AddStat/session"));
            var install = server.Received.First();
            Assert.Equal("/syrevex/Tracking/Add", install.Path);
            Assert.Equal("app-1", install.Query["aid"]);
            Assert.Equal("key-1", install.Query["akey"]);
            Assert.Equal(AdManager.GetDeviceID(), install.Query["did"]);
            Assert.Equal("StandIn|Phone", install.Query["dmodel"]);
            // stypeid 1 marks the first session, and later launches send 2.
            Assert.Equal("1", session.Query["stypeid"]);
            Assert.Equal(true, Settings[AbstractSettingsHelperSDK.AS20082013INSTALL_NOTIFIED]);
            Assert.Equal(1, Settings[AbstractSettingsHelperSDK.AS20082013NUMBER_OF_LAUNCHES]);

            // Second launch: the install is already notified, so only a session stat is expected,
            // and the launch count goes to 2.
            server.Clear();
            AdManager.Init("app-1", "key-1");

            var later = TestServer.WaitFor(() => server.Received.FirstOrDefault());
            Assert.Equal("/syrevex/Tracking/AddStat/session", later.Path);
            Assert.Equal("2", later.Query["stypeid"]);
            Assert.Equal(2, Settings[AbstractSettingsHelperSDK.AS20082013NUMBER_OF_LAUNCHES]);
        }

        [Fact]
        public void FailedInstallIsReportedAgainOnNextLaunch()
        {
            TestServer.Serve(new Inventory());
            ApplicationData.Current.LocalSettings.Values.Clear();
            // Through the unreachable proxy the install request fails. The 500 ms sleep gives the
            // attempt time to end before the proxy is removed.
            TestServer.ThroughProxy("http://127.0.0.1:1", () =>
            {
                AdManager.Init("app-1", "key-1");
                System.Threading.Thread.Sleep(500);
            });
            // After a failed report the flag is stored as false rather than left missing.
            Assert.Equal(false, Settings[AbstractSettingsHelperSDK.AS20082013INSTALL_NOTIFIED]);

            // On a fresh server, the next Init retries the install as its first request.
            var server = TestServer.Serve(new Inventory());
            AdManager.Init("app-1", "key-1");

            Assert.Equal("/syrevex/Tracking/Add", TestServer.WaitFor(() => server.Received.FirstOrDefault()).Path);
        }

        [Fact]
        public void WallLinkCarriesTheFilledParametersInBase64()
        {
            TestServer.Serve(new Inventory());
            // A non-ASCII app id checks that the parameters survive UTF-8 and Base64 encoding.
            AdManager.Init("žaidimas", "key-2");

            var link = AdManager.GetWallWebLink();

            Assert.StartsWith("http://web.sdkhost.example/wall?str=", link);
            // The str query value is Base64 of the UTF-8 parameter string, so it is decoded in
            // reverse order.
            var parameters = Encoding.UTF8.GetString(Convert.FromBase64String(System.Web.HttpUtility.ParseQueryString(new Uri(link).Query)["str"]));
            // The pipe in the device model appears percent-encoded as %7C inside the decoded
            // string.
            Assert.StartsWith("aid=žaidimas&akey=key-2&os=8.1&dmodel=StandIn%7CPhone&sdkv=1.1", parameters);
            Assert.Contains("&deviceID=" + AdManager.GetDeviceID() + "&", parameters);
            // No '[' may remain anywhere in the decoded parameters.
            Assert.DoesNotContain("[", parameters);
        }

        [Fact]
        public void DeviceIdIsTheSameMd5FromBothPlaces()
        {
            var id = AdManager.GetDeviceID();

            // 32 lowercase hex digits, the length of an MD5 hash written in hex.
            Assert.Matches("^[0-9a-f]{32}$", id);
            Assert.Equal(id, DeviceInfosHelper.GetDeviceID());
        }

        [Fact]
        public async Task FastNetworkExcludesGprs()
        {
            TestServer.Serve(new Inventory());
            AdManager.Init("app-3", "key-3");
            // Without a connection override, the answer matches the machine's network
            // availability.
            Assert.Equal(NetworkInterface.GetIsNetworkAvailable(), await AdManager.IsFastNetworkConnectionAvailable());

            // A static override of the connection type. With GPRS, the check reports no fast
            // network.
            AbstractAdManager.APP_CONNECTION = "GPRS";

            Assert.False(await AdManager.IsFastNetworkConnectionAvailable());
        }

        [Fact]
        public async Task CampaignListIsReadIntoCampaigns()
        {
            TestServer.Serve(new Inventory
            {
                Campaigns = new List<Dictionary<string, object>>
                {
                    new Dictionary<string, object> { { "id", 7 }, { "clickcampaignlink", "http://store.example/app" }, { "newprice", 0.99 }, { "newpricestr", "0,99 €" } }
                }
            });

            // The JSON keys id, clickcampaignlink, newprice and newpricestr map to ID,
            // ClickCampaignLink, NewAppPrice and NewAppPriceStr.
            var campaigns = await new HttpHelper(10).GetDataFromJsonWeb<Campaign>("http://ads.sdkhost.example/syrevex/REST/v1/campaigns/?format=json&aid=a");

            var campaign = Assert.Single(campaigns);
            Assert.Equal(7, campaign.ID);
            Assert.Equal("http://store.example/app", campaign.ClickCampaignLink);
            Assert.Equal(0.99, campaign.NewAppPrice);
            Assert.Equal("0,99 €", campaign.NewAppPriceStr);
            // The same helper returns the raw response body of a stat call.
            Assert.Equal("OK", await new HttpHelper(10).GetStringFromWeb("http://ads.sdkhost.example/syrevex/Tracking/AddStat/display?aid=a"));
        }

        [Fact]
        public void ServerThatDoesNotAnswerInTimeEndsInArgumentException()
        {
            // Port 0 lets the OS choose a free port. The listener takes connections but never
            // answers, so the request can only end by timing out.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                TestServer.ThroughProxy("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port, () =>
                {
                    var started = DateTime.UtcNow;
                    // ThroughProxy is given a synchronous block, so the async assertion is waited
                    // on with GetResult. With HttpHelper(1), the timeout is expected to surface as
                    // ArgumentException.
                    Assert.ThrowsAsync<ArgumentException>(() => new HttpHelper(1).GetStringFromWeb("http://ads.sdkhost.example/syrevex/Tracking/Add")).GetAwaiter().GetResult();
                    // The failure has to come within five seconds of starting the call.
                    Assert.True(DateTime.UtcNow - started < TimeSpan.FromSeconds(5));
                });
            }
            finally
            {
                silent.Stop();
            }
        }

        [Fact]
        public void RequestStreamFromAnUnreachableServerFailsTheTask()
        {
            TestServer.ThroughProxy("http://127.0.0.1:1", () =>
            {
                var request = (HttpWebRequest)WebRequest.Create("http://ads.sdkhost.example/syrevex/Tracking/Add");
                request.Method = "POST";
                // With write buffering off and a nonzero length, getting the request stream has to
                // open the connection, so the unreachable proxy makes the task fail.
                request.AllowWriteStreamBuffering = false;
                request.ContentLength = 1;
                var stream = HttpExtensions.GetRequestStreamAsync(request);
                // Wait rethrows the task's failure wrapped in an AggregateException, whose inner
                // exception must be the WebException.
                Assert.IsType<WebException>(Assert.Throws<AggregateException>(() => stream.Wait(TimeSpan.FromSeconds(10))).InnerException);
            });
        }

        [Fact]
        public void StringsAreProcessed()
        {
            var strings = new ProcessStringsSDK();

            // Only the first character is upper-cased, and null yields an empty string.
            Assert.Equal("Hello World", strings.FormatFirstCharUpper("hello World"));
            Assert.Equal("", strings.FormatFirstCharUpper(null));
            Assert.True(strings.IsValidEmail("first.last@mail.example.com"));
            Assert.False(strings.IsValidEmail("first.last@mail"));
            Assert.False(strings.IsValidEmail(""));
            // The discount text stays "Free" when both prices are free, becomes "Now free" when a
            // paid app turns free, and otherwise shows the new price string.
            Assert.Equal("Free", strings.GetDiscountMessage("Free", "Free", 0));
            Assert.Equal("Now free", strings.GetDiscountMessage("1,99 €", "Free", 0));
            Assert.Equal("0,99 €", strings.GetDiscountMessage("1,99 €", "0,99 €", 0.99));
            Assert.Equal("Now free", new LocalizedStrings().LocalizedResources.GetString("NowFree"));
        }

        [Fact]
        public void EuropeanRegionFollowsTheCurrentCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
                // ClearCachedData drops cached culture and region data so the region check sees
                // the new culture.
                CultureInfo.CurrentCulture.ClearCachedData();
                // fr-FR counts as a European region and en-US does not.
                Assert.True(new ProcessStringsSDK().IsEuropeanRegion());
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                CultureInfo.CurrentCulture.ClearCachedData();
                Assert.False(new ProcessStringsSDK().IsEuropeanRegion());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                culture.ClearCachedData();
            }
        }

        [Fact]
        public void ImagesAreChosenByResolution()
        {
            var display = DisplayInformation.GetForCurrentView();
            var chooser = new MultiResImageChooserUri();
            try
            {
                // Each supported scale maps to its own MaxHeight and image paths. 140 percent has
                // no mapping and throws.
                display.ResolutionScale = ResolutionScale.Scale150Percent;
                Assert.Equal(853, chooser.MaxHeight);
                Assert.Equal("/SyreVexSDKWP8;component/Content/Images/720p/Splashscreen-720p.png", chooser.LoadingPopupBackground.OriginalString);
                display.ResolutionScale = ResolutionScale.Scale160Percent;
                Assert.Equal(800, chooser.MaxHeight);
                Assert.Equal("/SyreVexSDKWP8;component/Content/Images/Background-article.png", chooser.BackgroundArticle.OriginalString);
                display.ResolutionScale = ResolutionScale.Scale140Percent;
                Assert.Throws<InvalidOperationException>(() => chooser.BackgroundCategory);
            }
            finally
            {
                // Restoring 100 percent keeps other tests from seeing a changed display, and at
                // that scale the resolution is WVGA.
                display.ResolutionScale = ResolutionScale.Scale100Percent;
            }
            Assert.Equal(Resolutions.WVGA, ResolutionHelper.CurrentResolution);
        }

        [Fact]
        public void DealViewModelNotifiesUnderEachPropertyName()
        {
            var deal = new ItemDealViewModel();
            var changed = new List<string>();
            deal.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            deal.AppAvertisedID = 5;
            // Setting the same id again raises nothing, while Highlighted notifies on every set,
            // whether the value changed or not.
            deal.AppAvertisedID = 5;
            deal.Title = "Game";
            deal.Highlighted = Visibility.Visible;
            deal.Highlighted = Visibility.Visible;

            Assert.Equal(new[] { "AppAvertisedID", "Title", "Highlighted", "Highlighted" }, changed);
            // HideIfHighlighted is the opposite visibility of Highlighted.
            Assert.Equal(Visibility.Collapsed, deal.HideIfHighlighted);
            // A new deal defaults to DealType NONE.
            Assert.Equal(ItemDealViewModel.DealTypeID.NONE, deal.DealType);
        }

        [Fact]
        public void ViewModelsReadCountryAndLanguageFromTheUiCulture()
        {
            var culture = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("fr-CA");
                Assert.Equal("CA", ViewModelBase.Country);
                Assert.Equal("fr", ViewModelBase.Language);
                CultureInfo.CurrentUICulture = new CultureInfo("de");
                // A neutral culture such as de has no region. Country therefore keeps the CA read
                // before, while Language follows the new culture.
                Assert.Equal("CA", ViewModelBase.Country);
                Assert.Equal("de", ViewModelBase.Language);
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
            // The wall view model supports change notification.
            Assert.IsAssignableFrom<INotifyPropertyChanged>(new SyreVexWallViewModel());
        }
    }
}
