/*
 * Describes the device, installation and screen as form fields, posts them to an ad-serving host
 * and turns the replies into events or WinRT async results for interstitial ads. The caller must
 * set InstallationInfo before any request, because it is read without a null check;
 * ScreenInformation is optional. Parameter sets are layered: the base set, then IsTest, then the
 * host app id and view mode. Ad and image loading each come as an IAsyncOperation wrapper that
 * returns null on failure and as a blocking void method that raises AdLoaded or ImageLoaded on
 * success and AdLoadingError on failure. Installation and impression logging raise their
 * completion events only on an "OK" reply and swallow errors, while click logging only builds a
 * URI.
 */
using TelvoVan.Universal.WinPhone.WinRT.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using Windows.ApplicationModel.Store;
using Windows.Foundation;
using Windows.System.UserProfile;
using Windows.UI.ViewManagement;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    internal sealed partial class AdNetworkManager : IInterstitialNetworkManagerClass
    {
        /// <summary>
        /// Read without a null check by Host, every parameter builder and the click URI, so it must
        /// be assigned before any request or URI method runs.
        /// </summary>
        public InstallationInfo3 InstallationInfo { get; set; }
        /// <summary>
        /// Kept apart from InstallationInfo and sent as OSVersion in form posts and as osVersion in
        /// the click URI.
        /// </summary>
        public string OsVersion { get; set; }
        /// <summary>
        /// Optional: when null, the five screen fields are left out of both the form parameters and
        /// the click query string.
        /// </summary>
        public ScreenInformation2 ScreenInformation { get; set; }

        /// <summary>
        /// Picks the service host from DevPlatform. Only the exact value "UWPXAML" maps to a host,
        /// and any other value yields an empty host string.
        /// </summary>
        private string Host
        {
            get
            {
                string url = "";

                // String == is ordinal and case-sensitive, so "uwpxaml" does not match.
                if (InstallationInfo.DevPlatform == "UWPXAML")
                {
                    url = "su-x.adnetwork.example/ServeInt";
                }

                return url;
            }
        }
        /// <summary>
        /// Each of these events is raised through a private On* helper that checks for subscribers
        /// first, so raising with no handlers attached does nothing.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        public event EventHandler<object> InstallationLogCompleted;
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        public event EventHandler<InterstitialAdLoadedEventArgs2> AdLoaded;
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        public event EventHandler<InterstitialAdLoadingErrorEventArgs2> AdLoadingError;
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        public event EventHandler<InterstitialImageLoadedEventArgs2> ImageLoaded;
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        public event EventHandler<object> AdImpressionLogCompleted;
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        public event EventHandler<NoAdEventArgs2> NoAd;

        public AdNetworkManager()
        {
        }

        /// <summary>
        /// Base form fields shared by every request. Keys are added in this order and posted in the
        /// same order. Installation reporting uses this set alone.
        /// </summary>
        private List<KeyValuePair<string, string>> GetGeneralParameters(string appKey)
        {
            var arguments = new List<KeyValuePair<string, string>>();

            arguments.Add(new KeyValuePair<string, string>("AppKey", appKey));
            arguments.Add(new KeyValuePair<string, string>("InstallationId", InstallationInfo.InstallationId));
            arguments.Add(new KeyValuePair<string, string>("ControlVersion", InstallationInfo.ControlVersion));
            arguments.Add(new KeyValuePair<string, string>("DeviceManufacturer", InstallationInfo.DeviceManufacturer));
            arguments.Add(new KeyValuePair<string, string>("DeviceName", InstallationInfo.DeviceName));
            arguments.Add(new KeyValuePair<string, string>("DeviceFirmwareVersion", InstallationInfo.DeviceFirmwareVersion));
            arguments.Add(new KeyValuePair<string, string>("DeviceHardwareVersion", InstallationInfo.DeviceHardwareVersion));
            arguments.Add(new KeyValuePair<string, string>("OSPlatform", InstallationInfo.OSPlatform));
            arguments.Add(new KeyValuePair<string, string>("OSVersion", OsVersion));
            arguments.Add(new KeyValuePair<string, string>("DevPlatform", InstallationInfo.DevPlatform));
            arguments.Add(new KeyValuePair<string, string>("Culture", InstallationInfo.Culture));
            arguments.Add(new KeyValuePair<string, string>("UICulture", InstallationInfo.UICulture));
            arguments.Add(new KeyValuePair<string, string>("ConnectionType", InstallationInfo.ConnectionType));
            arguments.Add(new KeyValuePair<string, string>("MobileOperator", InstallationInfo.MobileOperator));
            // The architecture value is sent through its own ToString.
            arguments.Add(new KeyValuePair<string, string>("ProcessorArchitecture", InstallationInfo.ProcessorArchitecture.ToString()));
            arguments.Add(new KeyValuePair<string, string>("PreferredLanguage", InstallationInfo.PreferredLanguage));

            if (ScreenInformation != null)
            {
                // ResolutionScale uses plain ToString, but DPI and diagonal below use a fixed
                // format.
                arguments.Add(new KeyValuePair<string, string>("ScaleFactor", ScreenInformation.ResolutionScale.ToString()));
                // The int cast truncates toward zero, so a width of 480.9 is sent as "480".
                arguments.Add(new KeyValuePair<string, string>("ScreenWidth", ((int)ScreenInformation.Width).ToString()));
                arguments.Add(new KeyValuePair<string, string>("ScreenHeight", ((int)ScreenInformation.Height).ToString()));
                // The "0.00" format with the invariant culture always gives a period and two
                // decimals, so 264.5 is sent as "264.50" even under a culture that would write
                // "264,50".
                arguments.Add(new KeyValuePair<string, string>("DPI", ScreenInformation.DPI.ToString("0.00", CultureInfo.InvariantCulture)));
                arguments.Add(new KeyValuePair<string, string>("ScreenDiagonal", ScreenInformation.Diagonal.ToString("0.00", CultureInfo.InvariantCulture)));
            }

            // AdvertisingId is added only when non-empty, so the server may or may not receive
            // this key.
            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
            {
                arguments.Add(new KeyValuePair<string, string>("AdvertisingId", AdvertisingManager.AdvertisingId));
            }

            return arguments;
        }

        /// <summary>
        /// bool.ToString gives "True" or "False", capitalised, as the IsTest value.
        /// </summary>
        private List<KeyValuePair<string, string>> GetGeneralParametersWithIsTest(string appKey, bool isTest)
        {
            var arguments = GetGeneralParameters(appKey);

            arguments.Add(new KeyValuePair<string, string>("IsTest", isTest.ToString()));

            return arguments;
        }

        /// <summary>
        /// Full set used for ad loading and impression logging. It adds HostAppId from adUnitId and
        /// ViewMode as the enum name, for example "Landscape".
        /// </summary>
        private List<KeyValuePair<string, string>> GetGeneralParameters(string appKey, string adUnitId, ApplicationViewOrientation orientation, bool isTest)
        {
            var arguments = GetGeneralParametersWithIsTest(appKey, isTest);

            arguments.Add(new KeyValuePair<string, string>("HostAppId", adUnitId));
            arguments.Add(new KeyValuePair<string, string>("ViewMode", orientation.ToString()));

            return arguments;
        }

        /// <summary>
        /// async void means callers cannot await this or see its errors. The only sign of success
        /// is InstallationLogCompleted. Building the parameters happens before the try block in
        /// ReportInstallationPost, so an exception there is not caught by it.
        /// </summary>
        public async void ReportInstallation(string appKey)
        {
            var arguments = GetGeneralParameters(appKey);
            var generatedContent = new FormUrlEncodedContent(arguments);
            await ReportInstallationPost(generatedContent);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private async Task ReportInstallationPost(FormUrlEncodedContent encodedContent)
        {
            var httpClient = new HttpClient();

            try
            {
                var serviceUri = new UriBuilder("https", Host);
                serviceUri.Path = "/LogInstallation";
                // The HTTP status code is not checked, and only the body text decides whether the
                // log counts as done.
                var response = await httpClient.PostAsync(serviceUri.Uri, encodedContent);
                var result = response.Content.ReadAsStringAsync().Result;
                // Only an exact "OK" body raises the event. Any other text, including an error
                // page, ends silently.
                if (result == "OK")
                {
                    OnInstallationLogCompleted();
                }
            }
            catch
            {
                //ignore failed installation logging
            }
        }

        private void OnInstallationLogCompleted()
        {
            if (InstallationLogCompleted != null)
            {
                // A plain EventArgs is passed as the object argument.
                InstallationLogCompleted(this, new EventArgs());
            }
        }

        /// <summary>
        /// Exposes the Task-based loader as an IAsyncOperation for WinRT callers.
        /// </summary>
        public IAsyncOperation<InterstitialAdInfo2> LoadNewAdAsync(string appKey, string adUnitId, ApplicationViewOrientation orientation, bool isTest)
        {
            return LoadNewAdTaskAsync(appKey, adUnitId, orientation, isTest).AsAsyncOperation();
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private async Task<InterstitialAdInfo2> LoadNewAdTaskAsync(string appKey, string adUnitId, ApplicationViewOrientation orientation, bool isTest)
        {
            // Failures both raise AdLoadingError and return null, so an awaiting caller sees the
            // null and any subscriber sees the exception. Unlike LoadNewAd, the result does not go
            // through EliminateNullStrings, so its string members may be null.
            var arguments = GetGeneralParameters(appKey, adUnitId, orientation, isTest);
            var generatedContent = new FormUrlEncodedContent(arguments);
            var httpClient = new HttpClient();

            try
            {
                var serviceUri = new UriBuilder("https", Host);
                serviceUri.Path = "/GetAd";
                var response = await httpClient.PostAsync(serviceUri.Uri, generatedContent);
                var serializer = new DataContractJsonSerializer(typeof(InterstitialAdInfo2));
                // The response stream is read as JSON into InterstitialAdInfo2. A body that does
                // not parse throws and is routed to the catch block.
                return (InterstitialAdInfo2)serializer.ReadObject(await response.Content.ReadAsStreamAsync());
            }
            catch (Exception ex)
            {
                OnAdLoadingError(ex);
                return null;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void LoadNewAd(string appKey, string adUnitId, ApplicationViewOrientation orientation, bool isTest)
        {
            // Blocking version of LoadNewAdTaskAsync that reports its result only through events.
            var arguments = GetGeneralParameters(appKey, adUnitId, orientation, isTest);
            var generatedContent = new FormUrlEncodedContent(arguments);
            var httpClient = new HttpClient();

            try
            {
                var serviceUri = new UriBuilder("https", Host);
                serviceUri.Path = "/GetAd";
                // Because .Result blocks, failures from the request or stream read arrive wrapped
                // in an AggregateException. Subscribers to AdLoadingError therefore get a
                // different exception type here than from the async path.
                var response = httpClient.PostAsync(serviceUri.Uri, generatedContent).Result;
                var serializer = new DataContractJsonSerializer(typeof(InterstitialAdInfo2));
                var result = (InterstitialAdInfo2)serializer.ReadObject(response.Content.ReadAsStreamAsync().Result);
                // A null deserialized result raises neither AdLoaded nor AdLoadingError.
                if (result != null)
                {
                    OnAdLoaded(result);
                }
            }
            catch (Exception e)
            {
                OnAdLoadingError(e);
            }
        }

        private void OnNoAd(string message)
        {
            if (NoAd != null)
            {
                // Wraps the message in NoAdEventArgs2 for subscribers.
                NoAd(this, new NoAdEventArgs2(message));
            }
        }

        /// <summary>
        /// Normalises the string members before subscribers see the ad. This changes the caller's
        /// instance in place as well.
        /// </summary>
        private void OnAdLoaded(InterstitialAdInfo2 newAd)
        {
            //eliminate null strings
            newAd = EliminateNullStrings(newAd);
            if (AdLoaded != null)
            {
                AdLoaded(this, new InterstitialAdLoadedEventArgs2(newAd));
            }
        }

        private void OnAdLoadingError(Exception error)
        {
            if (AdLoadingError != null)
            {
                AdLoadingError(this, new InterstitialAdLoadingErrorEventArgs2(error));
            }
        }

        /// <summary>
        /// Write all the string properties that are null as empty string to avoid null exceptions in native code
        /// </summary>
        private InterstitialAdInfo2 EliminateNullStrings(InterstitialAdInfo2 adInfo)
        {
            // Changes the given instance and returns that same object. Only these seven string
            // properties are normalised, and any other member is left as received.
            adInfo.MarketplaceAppId = adInfo.MarketplaceAppId ?? String.Empty;
            adInfo.Url = adInfo.Url ?? String.Empty;
            adInfo.Hash = adInfo.Hash ?? String.Empty;
            adInfo.SizedAdId = adInfo.SizedAdId ?? String.Empty;
            adInfo.UpdatedOn = adInfo.UpdatedOn ?? String.Empty;
            adInfo.ImageURL = adInfo.ImageURL ?? String.Empty;
            adInfo.Time = adInfo.Time ?? String.Empty;
            return adInfo;
        }

        /// <summary>
        /// Runs the download on the thread pool through Task.Run. The result is the image byte
        /// array boxed as object, or null.
        /// </summary>
        public IAsyncOperation<object> LoadAdImageAsync(InterstitialAdInfo2 ad)
        {
            return Task.Run<object>(async () => { return await LoadAdImageTaskAsync(ad); }).AsAsyncOperation();
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private async Task<object> LoadAdImageTaskAsync(InterstitialAdInfo2 ad)
        {
            var httpClient = new HttpClient();

            try
            {
                // A null or malformed ImageURL throws here and is reported through AdLoadingError,
                // with null returned.
                var imageBytes = await httpClient.GetByteArrayAsync(ad.ImageURL);

                // A null or zero-length download counts as no image: it returns null without
                // raising AdLoadingError.
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    return imageBytes;
                }

                return null;
            }
            catch (Exception ex)
            {
                OnAdLoadingError(ex);
                return null;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void LoadAdImage(InterstitialAdInfo2 ad)
        {
            var httpClient = new HttpClient();
            try
            {
                // Unlike the async path, there is no length check, so an empty array still reaches
                // ImageLoaded. Failures arrive wrapped in an AggregateException from .Result.
                var imageBytes = httpClient.GetByteArrayAsync(ad.ImageURL).Result;
                OnImageLoaded(imageBytes);
            }
            catch (Exception e)
            {
                OnAdLoadingError(e);
            }
        }

        private void OnImageLoaded(byte[] imageData)
        {
            if (ImageLoaded != null)
            {
                ImageLoaded(this, new InterstitialImageLoadedEventArgs2(imageData));
            }
        }

        /// <summary>
        /// Reports an impression 
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public async void LogAdImpression(string appKey, InterstitialAdInfo2 ad, string adUnitId, ApplicationViewOrientation orientation, bool isTest)
        {
            // Adds three ad-specific fields to the full parameter set. ad must be non-null,
            // because its members are read before the try block.
            var arguments = GetGeneralParameters(appKey, adUnitId, orientation, isTest);

            arguments.Add(new KeyValuePair<string, string>("SizedAdId", ad.SizedAdId));
            // The server receives HashGenerator's output for ad.Hash joined directly to the
            // installation id. For example, "ab" and "12" give the input "ab12".
            arguments.Add(new KeyValuePair<string, string>("Hash", HashGenerator.Generate(string.Format("{0}{1}", ad.Hash, this.InstallationInfo.InstallationId))));
            arguments.Add(new KeyValuePair<string, string>("Time", ad.Time));

            var generatedContent = new FormUrlEncodedContent(arguments);
            var httpClient = new HttpClient();

            try
            {
                var serviceUri = new UriBuilder("https", Host);
                serviceUri.Path = "/LogAd";

                var response = await httpClient.PostAsync(serviceUri.Uri, generatedContent);
                // As with installation logging, the status code is ignored and only an exact "OK"
                // body raises AdImpressionLogCompleted. Any exception is swallowed.
                var result = response.Content.ReadAsStringAsync().Result;

                if (result == "OK")
                {
                    OnLogAdImpressionCompleted();
                }
            }
            catch
            {
                //if it fails, just ignore
            }
        }

        private void OnLogAdImpressionCompleted()
        {
            if (AdImpressionLogCompleted != null)
            {
                // Raised with an empty EventArgs, like InstallationLogCompleted.
                AdImpressionLogCompleted(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Only builds the URI and sends nothing. Keys here are camelCase, unlike the form posts,
        /// and the view mode is taken as a ready-made string rather than an orientation enum.
        /// </summary>
        public Uri GetClickLogRequestUri(string appKey, string adUnitId, string adId, string viewMode, bool isTest)
        {
            var serviceUri = new UriBuilder("https", Host);
            serviceUri.Path = "LogClick";

            var queryBuilder = new QueryStringBuilder();
            queryBuilder.AddArgument("appKey", appKey);
            queryBuilder.AddArgument("hostAppId", adUnitId);
            queryBuilder.AddArgument("installationId", InstallationInfo.InstallationId);
            queryBuilder.AddArgument("controlVersion", InstallationInfo.ControlVersion);
            queryBuilder.AddArgument("isTest", isTest.ToString());
            queryBuilder.AddArgument("deviceManufacturer", InstallationInfo.DeviceManufacturer);
            queryBuilder.AddArgument("deviceName", InstallationInfo.DeviceName);
            queryBuilder.AddArgument("deviceFirmwareVersion", InstallationInfo.DeviceFirmwareVersion);
            queryBuilder.AddArgument("deviceHardwareVersion", InstallationInfo.DeviceHardwareVersion);
            queryBuilder.AddArgument("osPlatform", InstallationInfo.OSPlatform);
            queryBuilder.AddArgument("osVersion", OsVersion);
            queryBuilder.AddArgument("devPlatform", InstallationInfo.DevPlatform);
            queryBuilder.AddArgument("viewMode", viewMode);
            queryBuilder.AddArgument("preferredLanguage", InstallationInfo.PreferredLanguage);
            queryBuilder.AddArgument("culture", InstallationInfo.Culture);
            queryBuilder.AddArgument("uiCulture", InstallationInfo.UICulture);
            queryBuilder.AddArgument("mobileOperator", InstallationInfo.MobileOperator);
            queryBuilder.AddArgument("connectionType", InstallationInfo.ConnectionType);
            // Environment.TickCount counts milliseconds, so URIs built in different ticks differ
            // in this value.
            queryBuilder.AddArgument("nocache", Environment.TickCount.ToString());
            queryBuilder.AddArgument("processorArchitecture", InstallationInfo.ProcessorArchitecture.ToString());
            // "m" is HashGenerator's output for the store app id's default string form joined
            // directly to the installation id.
            queryBuilder.AddArgument("m", HashGenerator.Generate(string.Format("{0}{1}", CurrentApp.AppId, InstallationInfo.InstallationId)));
            queryBuilder.AddArgument("sizedAdId", adId);

            // Same optional screen fields and formatting as the form parameters, with camelCase
            // keys and in a different order.
            if (ScreenInformation != null)
            {
                queryBuilder.AddArgument("screenWidth", ((int)ScreenInformation.Width).ToString());
                queryBuilder.AddArgument("screenHeight", ((int)ScreenInformation.Height).ToString());
                queryBuilder.AddArgument("DPI", ScreenInformation.DPI.ToString("0.00", CultureInfo.InvariantCulture));
                queryBuilder.AddArgument("screenDiagonal", ScreenInformation.Diagonal.ToString("0.00", CultureInfo.InvariantCulture));
                queryBuilder.AddArgument("scaleFactor", ScreenInformation.ResolutionScale.ToString());
            }

            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
            {
                queryBuilder.AddArgument("advertisingId", AdvertisingManager.AdvertisingId);
            }

            // The whole query is replaced in one assignment, so any earlier query on the builder
            // is discarded.
            serviceUri.Query = queryBuilder.ToString();

            return serviceUri.Uri;
        }
    }
}
