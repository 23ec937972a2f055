/*
 * Builds HTTP GET URLs for four ad-server endpoints and sends them: fetching an ad, logging an
 * installation, logging an ad impression and logging a click. Each URL builder reads the same
 * shared state, which is the InstallationInfo record, the key and id properties, screenInformation
 * and the advertising ID. So InstallationInfo must be assigned before any request method runs.
 * Request methods are async void, so callers learn the outcome only through the events. Loaded ads
 * are normalized before AdLoaded fires. Failures of the logging calls are swallowed, while ad and
 * image failures surface through AdLoadingError.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.ApplicationModel.Store;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.System.UserProfile;
using TelvoVan.Universal.WinPhone.WinRT.Models;
using System.Globalization;
using Windows.UI.Xaml.Controls;


namespace TelvoVan.Universal.WinPhone.WinRT.Core
{

    /// <summary>
    /// A runtime class that supports INetworkManagerClass interface.
    /// </summary>
    internal sealed partial class NetworkManager : INetworkManagerClass
    {
        /// <summary>
        /// Source of the device, locale and platform fields for every query string, and of the
        /// DevPlatform value that picks the Host. Every URI builder dereferences it without a null
        /// check.
        /// </summary>
        public InstallationInfo3 InstallationInfo { get; set; }
        /// <summary>
        /// The URI builders send InstallationInfo.InstallationId rather than this property.
        /// </summary>
        public String InstallationId { get; set; }
        /// <summary>
        /// The URI builders send InstallationInfo.ControlVersion, so setting this property alone
        /// does not change the controlVersion argument.
        /// </summary>
        public String ControlVersion { get; set; }
        /// <summary>
        /// Unlike most device fields, osVersion is taken from this property rather than from
        /// InstallationInfo.
        /// </summary>
        public String OsVersion { get; set; }
        /// <summary>
        /// Sent as appKey only when it is neither null, empty nor "0"; otherwise the argument is
        /// omitted entirely.
        /// </summary>
        public String AppKey { get; set; }
        /// <summary>
        /// Preferred source of hostAppId; when it is null, empty or "0", AppId is sent instead if
        /// AppId is non-empty.
        /// </summary>
        public String AdUnitId { get; set; }
        public String AppId { get; set; }
        public bool IsTest { get; set; }
        /// <summary>
        /// Only assigned by LoadNewAdsFromString; none of the URI builders read it.
        /// </summary>
        public String AdSize { get; set; }
        /// <summary>
        /// Optional; when null, the screen size, DPI, diagonal and scale arguments are left out of
        /// every request.
        /// </summary>
        public ScreenInformation2 screenInformation { get; set; }

        /// <summary>
        /// Raised only when the installation log response body is exactly "OK".
        /// </summary>
        public event EventHandler<object> InstallationLogCompleted;
        public event EventHandler<TelvoVan.Universal.WinPhone.WinRT.Models.AdLoadedEventArgs2> AdLoaded;
        /// <summary>
        /// Raised for failures of both the ad request and the image download.
        /// </summary>
        public event EventHandler<TelvoVan.Universal.WinPhone.WinRT.Models.AdLoadingErrorEventArgs2> AdLoadingError;
        public event EventHandler<TelvoVan.Universal.WinPhone.WinRT.Models.ImageLoadedEventArgs2> ImageLoaded;
        public event EventHandler<object> AdImpressionLogCompleted;
        public event EventHandler<object> ClickLogCompleted;
        public event EventHandler<TelvoVan.Universal.WinPhone.WinRT.Models.NoAdEventArgs2> NoAd;

        /// <summary>
        /// Default constructor for the runtime class. Initializes a new instance of the runtime class.
        /// </summary>
        public NetworkManager() {
        }
        
        /// <summary>
        /// Stores only the property; the query strings still take controlVersion from
        /// InstallationInfo.
        /// </summary>
        public NetworkManager([In] String controlVersion)
        {
            ControlVersion = controlVersion;
        }


        /// <summary>
        /// Chooses the server string by exact, case-sensitive match on
        /// InstallationInfo.DevPlatform. Any unlisted value, including null, takes the default
        /// branch, which is the same string as the "UWPXAML" case.
        /// </summary>
        private String Host
        {
            get
            {
                var host = "";
                switch (InstallationInfo.DevPlatform)
                {
                    case "UWXAML":
                        host = "swu-x.adserver.example/ServeWin";
                        break;
                    case "UWPXAML":
                        host = "su-x.adserver.example/Serve2";
                        break;
                    case "UWJS":
                        host = "swu-j.adserver.example/ServeWin";
                        break;
                    case "UWPJS":
                        host = "su-j.adserver.example/Serve2";
                        break;
                    default:
                        host = "su-x.adserver.example/Serve2";
                        break;
                }
                return host;
            }
        }

        /// <summary>
        /// Builds the GetAd request URL. The appKey argument is not read; the AppKey property
        /// decides the appKey query value.
        /// </summary>
        private Uri GetAdRequestUri(string appKey)
        {
            var uriBuilder = new UriBuilder("http", Host);
            uriBuilder.Path = "GetAd";
            var query = new QueryStringBuilder();
            // The string "0" is treated like a missing key, so AppKey = "0" produces no appKey
            // argument at all.
            if (!string.IsNullOrEmpty(AppKey) && AppKey != "0")
                query.AddArgument("appKey", AppKey);

            // AdUnitId wins over AppId. For example, AdUnitId "0" with AppId "123" sends
            // hostAppId=123, and both empty sends no hostAppId.
            if (!string.IsNullOrEmpty(AdUnitId) && AdUnitId != "0")
                query.AddArgument("hostAppId", AdUnitId);
            else if (!string.IsNullOrEmpty(AppId))
                query.AddArgument("hostAppId", AppId);

            query.AddArgument("installationId", InstallationInfo.InstallationId);
            query.AddArgument("controlVersion", InstallationInfo.ControlVersion);
            query.AddArgument("isTest", IsTest.ToString());

            query.AddArgument("deviceManufacturer", InstallationInfo.DeviceManufacturer);
            query.AddArgument("deviceName", InstallationInfo.DeviceName);
            query.AddArgument("deviceFirmwareVersion", InstallationInfo.DeviceFirmwareVersion);
            query.AddArgument("deviceHardwareVersion", InstallationInfo.DeviceHardwareVersion);
            query.AddArgument("osPlatform", InstallationInfo.OSPlatform);
            query.AddArgument("osVersion", OsVersion);
            query.AddArgument("devPlatform", InstallationInfo.DevPlatform);
            query.AddArgument("viewMode", InstallationInfo.ViewMode);
            query.AddArgument("preferredLanguage", InstallationInfo.PreferredLanguage);
            query.AddArgument("culture", InstallationInfo.Culture);
            query.AddArgument("uiCulture", InstallationInfo.UICulture);
            query.AddArgument("mobileOperator", InstallationInfo.MobileOperator);
            query.AddArgument("connectionType", InstallationInfo.ConnectionType);
            // Environment.TickCount changes every millisecond, so successive requests get distinct
            // URLs and intermediate caches are less likely to return an old ad.
            query.AddArgument("nocache", Environment.TickCount.ToString());

            // The m argument is derived from the store app id joined with the installation id, in
            // that order. The same pair is used in every URL this class builds.
            query.AddArgument("m", HashGenerator.Generate(string.Format("{0}{1}", CurrentApp.AppId, InstallationInfo.InstallationId)));

            if (screenInformation != null) {
                // Width and height are truncated, not rounded, by the int cast. For example,
                // 1279.8 is sent as 1279.
                query.AddArgument("screenWidth", ((int)screenInformation.Width).ToString());
                query.AddArgument("screenHeight", ((int)screenInformation.Height).ToString());
                // Invariant culture keeps the decimal point a dot whatever the device locale, and
                // "0.00" fixes two places. For example, 96.5 becomes "96.50" rather than "96,50".
                query.AddArgument("DPI", screenInformation.DPI.ToString("0.00", CultureInfo.InvariantCulture));
                query.AddArgument("screenDiagonal", screenInformation.Diagonal.ToString("0.00", CultureInfo.InvariantCulture));
                query.AddArgument("scaleFactor", screenInformation.ResolutionScale.ToString());
            }            

            // The Windows advertising ID is sent only when non-empty; it is empty when the user
            // has turned advertising tracking off.
            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
                query.AddArgument("advertisingId", AdvertisingManager.AdvertisingId);

            query.AddArgument("processorArchitecture", InstallationInfo.ProcessorArchitecture.ToString());

            uriBuilder.Query = query.ToString();
            return uriBuilder.Uri;
        }

        /// <summary>
        /// Builds the LogAdImpression URL. It carries the same shared device and key arguments as
        /// the ad request, plus the ad's own identifiers and a hash argument derived from the ad's
        /// Hash and the installation id.
        /// </summary>
        private Uri GetLogAdImpressionUri(TextAdInfo ad)
        {
            var uriBuilder = new UriBuilder("http", Host);
            uriBuilder.Path = "LogAdImpression";
            var query = new QueryStringBuilder();
            if (!string.IsNullOrEmpty(AppKey) && AppKey != "0")
                query.AddArgument("appKey", AppKey);

            if (!string.IsNullOrEmpty(AdUnitId) && AdUnitId != "0")
                query.AddArgument("hostAppId", AdUnitId);
            else if (!string.IsNullOrEmpty(AppId))
                query.AddArgument("hostAppId", AppId);


            query.AddArgument("installationId", InstallationInfo.InstallationId);
            query.AddArgument("controlVersion", InstallationInfo.ControlVersion);
            query.AddArgument("isTest", IsTest.ToString());

            query.AddArgument("deviceManufacturer", InstallationInfo.DeviceManufacturer);
            query.AddArgument("deviceName", InstallationInfo.DeviceName);
            query.AddArgument("deviceFirmwareVersion", InstallationInfo.DeviceFirmwareVersion);
            query.AddArgument("deviceHardwareVersion", InstallationInfo.DeviceHardwareVersion);
            query.AddArgument("osPlatform", InstallationInfo.OSPlatform);
            query.AddArgument("osVersion", OsVersion);
            query.AddArgument("devPlatform", InstallationInfo.DevPlatform);
            query.AddArgument("viewMode", InstallationInfo.ViewMode);
            query.AddArgument("preferredLanguage", InstallationInfo.PreferredLanguage);
            query.AddArgument("culture", InstallationInfo.Culture);
            query.AddArgument("uiCulture", InstallationInfo.UICulture);
            query.AddArgument("mobileOperator", InstallationInfo.MobileOperator);
            query.AddArgument("connectionType", InstallationInfo.ConnectionType);
            // Unlike m, this value is seeded from the server-supplied ad.Hash.
            // EliminateNullStrings has turned a missing Hash into an empty string, which still
            // produces a value here.
            query.AddArgument("hash", HashGenerator.Generate(string.Format("{0}{1}", ad.Hash, InstallationInfo.InstallationId)));
            query.AddArgument("adId", ad.AdId.ToString());
            query.AddArgument("time", ad.Time.ToString());
            query.AddArgument("nocache", Environment.TickCount.ToString());
            query.AddArgument("processorArchitecture", InstallationInfo.ProcessorArchitecture.ToString());

            query.AddArgument("m", HashGenerator.Generate(string.Format("{0}{1}", CurrentApp.AppId, InstallationInfo.InstallationId)));

            query.AddArgument("textAdId", ad.TextAdId.ToString());
            query.AddArgument("adType", ad.AdType);

            if (screenInformation != null)
            {
                query.AddArgument("screenWidth", ((int)screenInformation.Width).ToString());
                query.AddArgument("screenHeight", ((int)screenInformation.Height).ToString());
                query.AddArgument("DPI", screenInformation.DPI.ToString("0.00", CultureInfo.InvariantCulture));
                query.AddArgument("screenDiagonal", screenInformation.Diagonal.ToString("0.00", CultureInfo.InvariantCulture));
                query.AddArgument("scaleFactor", screenInformation.ResolutionScale.ToString());
            }

            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
                query.AddArgument("advertisingId", AdvertisingManager.AdvertisingId);

            uriBuilder.Query = query.ToString();
            return uriBuilder.Uri;
        }

        /// <summary>
        /// Builds the LogInstallation URL. It has no viewMode and no nocache arguments, so repeated
        /// installation reports for the same state yield identical URLs.
        /// </summary>
        private Uri GetLogInstallationUri()
        {
            var uriBuilder = new UriBuilder("http", Host);
            uriBuilder.Path = "LogInstallation";
            var query = new QueryStringBuilder();
            if (!string.IsNullOrEmpty(AppKey) && AppKey != "0")
                query.AddArgument("appKey", AppKey);

            if (!string.IsNullOrEmpty(AdUnitId) && AdUnitId != "0")
                query.AddArgument("hostAppId", AdUnitId);
            else if (!string.IsNullOrEmpty(AppId))
                query.AddArgument("hostAppId", AppId);

            query.AddArgument("installationId", InstallationInfo.InstallationId);
            query.AddArgument("controlVersion", InstallationInfo.ControlVersion);
            query.AddArgument("isTest", IsTest.ToString());

            query.AddArgument("deviceManufacturer", InstallationInfo.DeviceManufacturer);
            query.AddArgument("deviceName", InstallationInfo.DeviceName);
            query.AddArgument("deviceFirmwareVersion", InstallationInfo.DeviceFirmwareVersion);
            query.AddArgument("deviceHardwareVersion", InstallationInfo.DeviceHardwareVersion);
            query.AddArgument("osPlatform", InstallationInfo.OSPlatform);
            query.AddArgument("osVersion", OsVersion);
            query.AddArgument("devPlatform", InstallationInfo.DevPlatform);
            query.AddArgument("preferredLanguage", InstallationInfo.PreferredLanguage);
            query.AddArgument("culture", InstallationInfo.Culture);
            query.AddArgument("uiCulture", InstallationInfo.UICulture);
            query.AddArgument("mobileOperator", InstallationInfo.MobileOperator);
            query.AddArgument("connectionType", InstallationInfo.ConnectionType);            
            query.AddArgument("processorArchitecture", InstallationInfo.ProcessorArchitecture.ToString());
            
            query.AddArgument("m", HashGenerator.Generate(string.Format("{0}{1}", CurrentApp.AppId, InstallationInfo.InstallationId)));

            if (screenInformation != null) {
                query.AddArgument("screenWidth", ((int)screenInformation.Width).ToString());
                query.AddArgument("screenHeight", ((int)screenInformation.Height).ToString());
                query.AddArgument("DPI", screenInformation.DPI.ToString("0.00", CultureInfo.InvariantCulture));
                query.AddArgument("screenDiagonal", screenInformation.Diagonal.ToString("0.00", CultureInfo.InvariantCulture));
                query.AddArgument("scaleFactor", screenInformation.ResolutionScale.ToString());
            }            

            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
                query.AddArgument("advertisingId", AdvertisingManager.AdvertisingId);

            uriBuilder.Query = query.ToString();
            return uriBuilder.Uri;
        }

        /// <summary>
        /// Builds the LogAdClick URL. viewMode comes from the caller rather than InstallationInfo,
        /// and the clicked ad's id is sent under the textAdId name.
        /// </summary>
        public Uri GetClickLogRequestUri(int adId, string viewMode, string clickedAdType)
        {
            var uriBuilder = new UriBuilder("http", Host);
            uriBuilder.Path = "LogAdClick";
            var query = new QueryStringBuilder();
            if (!string.IsNullOrEmpty(AppKey) && AppKey != "0")
                query.AddArgument("appKey", AppKey);

            if (!string.IsNullOrEmpty(AdUnitId) && AdUnitId != "0")
                query.AddArgument("hostAppId", AdUnitId);
            else if (!string.IsNullOrEmpty(AppId))
                query.AddArgument("hostAppId", AppId);


            query.AddArgument("installationId", InstallationInfo.InstallationId);
            query.AddArgument("controlVersion", InstallationInfo.ControlVersion);
            query.AddArgument("isTest", IsTest.ToString());

            query.AddArgument("deviceManufacturer", InstallationInfo.DeviceManufacturer);
            query.AddArgument("deviceName", InstallationInfo.DeviceName);
            query.AddArgument("deviceFirmwareVersion", InstallationInfo.DeviceFirmwareVersion);
            query.AddArgument("deviceHardwareVersion", InstallationInfo.DeviceHardwareVersion);
            query.AddArgument("osPlatform", InstallationInfo.OSPlatform);
            query.AddArgument("osVersion", OsVersion);
            query.AddArgument("devPlatform", InstallationInfo.DevPlatform);
            query.AddArgument("viewMode", viewMode);
            query.AddArgument("preferredLanguage", InstallationInfo.PreferredLanguage);
            query.AddArgument("culture", InstallationInfo.Culture);
            query.AddArgument("uiCulture", InstallationInfo.UICulture);
            query.AddArgument("mobileOperator", InstallationInfo.MobileOperator);
            query.AddArgument("connectionType", InstallationInfo.ConnectionType);
            query.AddArgument("nocache", Environment.TickCount.ToString());
            query.AddArgument("processorArchitecture", InstallationInfo.ProcessorArchitecture.ToString());
            
            query.AddArgument("m", HashGenerator.Generate(string.Format("{0}{1}", CurrentApp.AppId, InstallationInfo.InstallationId)));

            query.AddArgument("textAdId", adId.ToString());
            query.AddArgument("adType", clickedAdType);

            if (screenInformation != null) {
                query.AddArgument("screenWidth", ((int)screenInformation.Width).ToString());
                query.AddArgument("screenHeight", ((int)screenInformation.Height).ToString());
                query.AddArgument("DPI", screenInformation.DPI.ToString("0.00", CultureInfo.InvariantCulture));
                query.AddArgument("screenDiagonal", screenInformation.Diagonal.ToString("0.00", CultureInfo.InvariantCulture));                
                query.AddArgument("scaleFactor", screenInformation.ResolutionScale.ToString());
            }            

            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
                query.AddArgument("advertisingId", AdvertisingManager.AdvertisingId);


            uriBuilder.Query = query.ToString();
            return uriBuilder.Uri;
        }

        /// <summary>
        /// Sends the installation log. Any exception, including a missing InstallationInfo or a
        /// network failure, is swallowed, so callers that need confirmation must wait for
        /// InstallationLogCompleted.
        /// </summary>
        public async void ReportInstallation()
        {
            var client = new System.Net.Http.HttpClient();
            try
            {
                var uri = GetLogInstallationUri();
                var installationLogCompletionStatus = await client.GetStringAsync(uri);

                // The comparison is exact and case-sensitive. A body such as "ok" or "OK\n" is
                // treated as not completed and raises nothing.
                if (installationLogCompletionStatus == "OK")
                    OnInstallationLogCompleted();
            

            }
            catch
            {

            }
        }

        /// <summary>
        /// Raises the event with an empty EventArgs as the object payload, and only when at least
        /// one handler is attached.
        /// </summary>
        private void OnInstallationLogCompleted()
        {
            if (this.InstallationLogCompleted != null)
            {
                this.InstallationLogCompleted.Invoke(this, new System.EventArgs());
            }
        }


        /// <summary>
        /// Same flow as LoadNewAd, except that the requested size is recorded in AdSize first; the
        /// size is not added to the request URL.
        /// </summary>
        public async void LoadNewAdsFromString(string adSize)
        {

            this.AdSize = adSize;
            var client = new System.Net.Http.HttpClient();
            try
            {
                var uri = GetAdRequestUri(AppKey);
                var responseStream = await client.GetStreamAsync(uri);

                // The response stream is deserialized straight into TextAdInfo as JSON. Malformed
                // JSON throws inside the try and is reported through AdLoadingError.
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(TextAdInfo));
                TextAdInfo adInfo = (TextAdInfo)ser.ReadObject(responseStream);

                // The response's TextAdId is copied into AdId, so later impression and click
                // logging can use either field and send the same value.
                adInfo.AdId = adInfo.TextAdId;

                if (adInfo.Status == "noAd")
                    OnNoAd("No ad is currently available");
                else
                    OnAdLoaded(adInfo); 
            
            } catch( Exception error ) {
                OnAdLoadingError(error);
            }
        }


        /// <summary>
        /// Requests one ad and reports the result through exactly one of NoAd, AdLoaded or
        /// AdLoadingError. Because OnAdLoaded runs inside the try, an exception thrown by an
        /// AdLoaded handler is also reported as AdLoadingError.
        /// </summary>
        public async void LoadNewAd()
        {
            var client = new System.Net.Http.HttpClient();
            try
            {
                var uri = GetAdRequestUri(AppKey);
                var responseStream = await client.GetStreamAsync(uri);

                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(TextAdInfo));
                TextAdInfo adInfo = (TextAdInfo)ser.ReadObject(responseStream);

                

                adInfo.AdId = adInfo.TextAdId;

                
                // Only the exact Status "noAd" counts as no ad. Any other status, including null,
                // goes down the loaded path.
                if (adInfo.Status == "noAd")
                    OnNoAd("No ad is currently available");
                else
                    OnAdLoaded(adInfo);
                    
            } catch( Exception error ) {
                OnAdLoadingError(error);
            }
        }

        /// <summary>
        /// Wraps the fixed message in NoAdEventArgs2; nothing is raised when no handler is
        /// attached.
        /// </summary>
        private void OnNoAd(string message)
        {
            if (NoAd != null) {
                NoAd.Invoke( this, new NoAdEventArgs2( message ) );
            }
        }

        /// <summary>
        /// Normalizes the ad before handlers see it, so subscribers can read the text, URL and id
        /// string fields without null checks.
        /// </summary>
        private void OnAdLoaded(TextAdInfo newAd)
        {
            newAd = EliminateNullStrings(newAd);
            if (this.AdLoaded != null)
                this.AdLoaded.Invoke(this, new AdLoadedEventArgs2(newAd));
        }

        private void OnAdLoadingError(Exception error) {
            if (this.AdLoadingError != null)
                this.AdLoadingError.Invoke(this, new AdLoadingErrorEventArgs2(error));
        }


        /// <summary>
        /// Replaces each null string field with string.Empty on the same instance and returns that
        /// instance, so the caller's reference is mutated too. Non-string fields such as ids and
        /// time are left untouched.
        /// </summary>
        private TextAdInfo EliminateNullStrings(TextAdInfo textAdInfo)
        {
            textAdInfo.Line1 = textAdInfo.Line1 != null ? textAdInfo.Line1 : string.Empty;
            textAdInfo.Line2 = textAdInfo.Line2 != null ? textAdInfo.Line2 : string.Empty;
            textAdInfo.Line3 = textAdInfo.Line3 != null ? textAdInfo.Line3 : string.Empty;
            textAdInfo.Line4 = textAdInfo.Line4 != null ? textAdInfo.Line4 : string.Empty;
            textAdInfo.MarketplaceAppId = textAdInfo.MarketplaceAppId != null ? textAdInfo.MarketplaceAppId : string.Empty;
            textAdInfo.Url = textAdInfo.Url != null ? textAdInfo.Url : string.Empty;
            textAdInfo.ImageURL = textAdInfo.ImageURL != null ? textAdInfo.ImageURL : string.Empty;
            textAdInfo.PhoneNumber = textAdInfo.PhoneNumber != null ? textAdInfo.PhoneNumber : string.Empty;
            textAdInfo.Hash = textAdInfo.Hash != null ? textAdInfo.Hash : string.Empty;
            textAdInfo.AdType = textAdInfo.AdType != null ? textAdInfo.AdType : string.Empty;
            return textAdInfo;
        }


        /// <summary>
        /// Downloads the ad image from ad.ImageURL and raises ImageLoaded with the raw bytes. Any
        /// failure, including an ImageURL emptied by normalization, is reported through
        /// AdLoadingError, the same event as ad request failures.
        /// </summary>
        public async void LoadAdImage(TextAdInfo ad)
        {
            var client = new System.Net.Http.HttpClient();
            try
            {

                var imageData = await client.GetByteArrayAsync(ad.ImageURL);
                OnImageLoaded(imageData);  
            }
            catch (Exception error)
            {
                OnAdLoadingError(error);
            }
        }

        private void OnImageLoaded(byte[] imageData)
        {
            if (this.ImageLoaded != null)            
                this.ImageLoaded.Invoke(this, new ImageLoadedEventArgs2(imageData));
        }

        /// <summary>
        /// Sends the impression log for a loaded ad. Errors are swallowed, and
        /// AdImpressionLogCompleted fires only on an exact "OK" body.
        /// </summary>
        public async void LogAdImpression(TextAdInfo ad)
        {
            var client = new System.Net.Http.HttpClient();

            try
            {
                var logImpressionUri = GetLogAdImpressionUri(ad);
                var impressionLogCompleted = await client.GetStringAsync(logImpressionUri);

                if (impressionLogCompleted == "OK")
                    OnLogAdImpressionCompleted();
            } catch { }
        }


        private void OnLogAdImpressionCompleted()
        {
            if (this.AdImpressionLogCompleted != null)
                this.AdImpressionLogCompleted.Invoke(this, new System.EventArgs());
        }

        /// <summary>
        /// Sends one click log at a time. A call made while another is awaiting its response
        /// returns immediately and is dropped, not queued. The adSize argument is not used in the
        /// request.
        /// </summary>
        public async void LogPreviousClick(int adId, string viewMode, string adSize, string adType)
        {
            if (clickLoggingInProgress)
                return;
            // Set before the first await, so a second call arriving during the request sees the
            // flag and returns.
            clickLoggingInProgress = true;
            var client = new System.Net.Http.HttpClient();
            try
            {
                var uri = GetClickLogRequestUri(adId, viewMode, adType);
                var clickLogCompletionStatus = await client.GetStringAsync(uri);
                
                if (clickLogCompletionStatus == "OK")
                    OnClickLogCompleted();            
                
            }
            catch (Exception)
            {
            }
            finally
            {
                // Cleared in finally so a failed or non-"OK" response does not block all later
                // click logs.
                clickLoggingInProgress = false;
            }
        }
        /// <summary>
        /// Guard shared between LogPreviousClick and OnClickLogCompleted; true only while a click
        /// log request is outstanding.
        /// </summary>
        private bool clickLoggingInProgress = false;

        private void OnClickLogCompleted()
        {
            // Cleared before the handlers run because they execute while LogPreviousClick is still
            // inside its try. Without this, a handler that logs another click would find the flag
            // set and its call would be dropped.
            clickLoggingInProgress = false;
            if (this.ClickLogCompleted != null)
                this.ClickLogCompleted.Invoke(this, new System.EventArgs());
        }
    }
}
