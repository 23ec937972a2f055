/*
 * Sets the SDK up once per launch and reports installs and sessions to the ad network. Init stores
 * the credentials, updates the launch count and time in local settings, then fills the shared
 * static fields of AbstractAdManager, which every URL reads. The first launch whose install report
 * gets a non-empty reply marks the install as notified and sends a first-launch session; later
 * launches send an other-launch session instead. Reports run in async void methods that swallow
 * errors, so Init may return before they finish and never sees a failure. GetWallWebLink and
 * GetDeviceID reuse those fields and the hashed hardware token.
 */
using System; 
using System.Text; 
using System.Threading.Tasks; 
using BravaNor.Libs.Helpers; 
using Newtonsoft.Json; 
using Windows.Globalization; 
using Windows.Networking; 
using Windows.Networking.Connectivity; 
using Windows.Security.Cryptography; 
using Windows.Security.Cryptography.Core; 
using Windows.Security.ExchangeActiveSyncProvisioning; 
using Windows.Storage; 
using Windows.Storage.Streams; 
using Windows.System; 
using Windows.System.Profile; 
using System.Net; 
using System.Xml.Linq; 
using System.Linq; 
using System.Net.NetworkInformation; 
using Windows.System.UserProfile; 
 
namespace BravaNor 
{ 
    public class AdManager : AbstractAdManager
    {
        #region MEMBERS 
        private static bool _disableHeaderWebLink = false; 
        #endregion  
 
        #region PUBLIC/INTERNAL FIELDS 
        /// <summary>
        /// Outside code can only read this flag; its setter is private, and it stays false unless
        /// code in this class changes it.
        /// </summary>
        public static bool DisableHeaderWebLink 
        { 
            get 
            { 
                return _disableHeaderWebLink; 
            } 
            private set 
            { 
                if (_disableHeaderWebLink != value) 
                    _disableHeaderWebLink = value; 
            } 
        }  
        private static string _appKey = string.Empty; 
        /// <summary>
        /// AppKey and AppID are set only by Init through their private setters; until then they are
        /// empty and URLs carry aid= and akey= with nothing after them.
        /// </summary>
        public static string AppKey 
        { 
            get 
            { 
                return _appKey; 
            } 
            private set 
            { 
                if (_appKey != value) 
                    _appKey = value; 
            } 
        } 
        private static string _appID = string.Empty; 
        public static string AppID
        { 
            get 
            { 
                return _appID; 
            } 
            private set 
            { 
                if (_appID != value) 
                    _appID = value; 
            } 
        } 
         
        public enum AdKind 
        { 
            STANDARD, 
            BONUS 
        } 
        #endregion  
 
        #region PUBLIC/INTERNAL METHODS 
 
        public static void Init(string appID,string appKey)
        {
            AppID = appID; 
            AppKey = appKey; 

            SettingsHelperSDK settings = new SettingsHelperSDK(); 
            settings.InitSettings();  
            ApplicationData.Current.LocalSettings.Values[AbstractSettingsHelperSDK.AS20082013DATE_LAST_LAUNCH] = DateTime.UtcNow.ToFileTimeUtc(); 
            // Unboxes the stored value straight to int, so the key must already hold an int once
            // InitSettings has run, or this cast throws; a stored 4 becomes 5.
            ApplicationData.Current.LocalSettings.Values[AbstractSettingsHelperSDK.AS20082013NUMBER_OF_LAUNCHES] = (int)ApplicationData.Current.LocalSettings.Values[AbstractSettingsHelperSDK.AS20082013NUMBER_OF_LAUNCHES] + 1; 
            // These two run before NotifyNewInstall because the install and session URLs read
            // APP_CONNECTION, DEVICE_MODEL, APP_LANGUAGE and the other fields they fill.
            SetNetworkConnectionType(); 
            InitializeDeviceInfo(); 
            NotifyNewInstall(); 
        } 

        /// <summary>
        /// UTF-8 then Base64, so "aid=1" becomes "YWlkPTE=". The result can hold '+', '/' and '=',
        /// so GetWallWebLink URL-encodes it before placing it in the link.
        /// </summary>
        private static string EncodeTo64(string toEncode)
        {
            var encoding = Encoding.GetEncoding("utf-8");
            var toEncodeAsBytes = encoding.GetBytes(toEncode);
            return System.Convert.ToBase64String(toEncodeAsBytes);
        }

        /// <summary>
        /// Before Init sets APP_CONNECTION it is empty, so only the availability test decides;
        /// after that, the result is false when the label is exactly one of the three listed.
        /// </summary>
        internal static async Task<bool> IsFastNetworkConnectionAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable() && !APP_CONNECTION.Equals("EDGE") && !APP_CONNECTION.Equals("GPRS") && !APP_CONNECTION.Equals("Cellular_1XRTT"); 
        } 
 
        /// <summary>
        /// Each group of lookups has its own try block, so a failing lookup leaves its field as it
        /// was and does not stop the groups after it.
        /// </summary>
        private static void InitializeDeviceInfo() 
        {
            try
            {
                var deviceInfo = new EasClientDeviceInformation();
                OS_VERSION = "8.1";
                // Joins two values with '|', as in Maker|Model; the pipe becomes %7C when the
                // model is URL-encoded into a query.
                DEVICE_MODEL = deviceInfo.SystemManufacturer + "|" + deviceInfo.SystemProductName;
                
                APP_COUNTRY = new GeographicRegion().CodeTwoLetter;
                // Keeps only the part before the first hyphen of the first preferred language, so
                // fr-FR yields fr.
                APP_LANGUAGE = new Windows.Globalization.Language(Windows.System.UserProfile.GlobalizationPreferences.Languages[0]).LanguageTag.Split('-')[0];
            }
            catch (Exception)
            {
                // Values set before the failing step keep them; only an empty language gets the en
                // fallback, and a country or model left unset by the failure stays empty.
                if (string.IsNullOrEmpty(APP_LANGUAGE))
                {
                    APP_LANGUAGE = "en";
                }
            }

            try
            {
                MOBILE_OPERATOR = string.Empty;
            }
            catch (Exception) { }

            try { 
                ADVERTISER_UID = AdvertisingManager.AdvertisingId;
            }
            catch (Exception) { } 
             
            try 
            { 
                // SingleOrDefault returns null when there is no App element and throws when there
                // are several; either way the catch leaves APP_UID as it was. A ProductID of {ABC}
                // ends up as ABC.
                APP_UID = XElement.Load("WMAppManifest.xml").Descendants("App").SingleOrDefault().Attribute("ProductID").Value; 
                APP_UID = APP_UID.Replace("{", ""); 
                APP_UID = APP_UID.Replace("}", ""); 
            }
            catch (Exception) { }
        }

        private static void SetNetworkConnectionType() 
        { 
            // This label is kept when there is no internet profile or when the adapter's interface
            // type matches none of the cases.
            APP_CONNECTION = "CELLULAR_UNKNOWN"; 
            ConnectionProfile InternetConnectionProfile = NetworkInformation.GetInternetConnectionProfile(); 
             
            if(InternetConnectionProfile != null){ 
                 
                switch (InternetConnectionProfile.NetworkAdapter.IanaInterfaceType){ 
                    case 6:
                        APP_CONNECTION = "ETHERNET";
                        break;  
                    case 71: 
                        APP_CONNECTION = "WIFI"; 
                        break;  
                    case 216: 
                        APP_CONNECTION = "GPRS"; 
                        break;  
                    case 243: 
                        APP_CONNECTION = "3G"; 
                        break;  
                    case 244: 
                        APP_CONNECTION = "4G"; 
                        break; 
                } 
            }
        } 
         
        // sync task 
        private static void NotifyNewInstall() 
        { 
            // The cast needs a bool under this key. The flag turns true only after an install
            // report gets a non-empty reply, so a failed report is tried again on the next Init
            // and no session is sent for this launch.
            if (!(bool)ApplicationData.Current.LocalSettings.Values[AbstractSettingsHelperSDK.AS20082013INSTALL_NOTIFIED]) 
                CallInstallWebService(); 
            else 
                NotifyNewSession(OTHER_APP_LAUNCH); 
        } 
         
        //async tasks 
        private static async void NotifyNewSession(int sessionTypeID) 
        { 
            // Runs as async void, so no caller can await it; any failure, including the abort
            // after HttpHelper's timeout, lands in the catch below and the report is not retried.
            try 
            { 
                var http = new HttpHelper(HTTP_QUERY_TIMEOUT); 
                string stringToQuery = SYREVEX_SESSION_URL.Replace("[APP_ID]", AppID); 
                 
                stringToQuery = stringToQuery.Replace("[APP_KEY]", AppKey); 
                stringToQuery = stringToQuery.Replace("[DEVICE_ID]", GetDeviceID()); 
                // Only the device model and the operator are URL-encoded; the other values go into
                // the query as they are.
                stringToQuery = stringToQuery.Replace("[DEVICE_MODEL]", System.Net.WebUtility.UrlEncode(DEVICE_MODEL)); 
                stringToQuery = stringToQuery.Replace("[DEVICE_OS]", OS_VERSION); 
                stringToQuery = stringToQuery.Replace("[LANGUAGE]", APP_LANGUAGE); 
                stringToQuery = stringToQuery.Replace("[COUNTRY]", APP_COUNTRY); 
                stringToQuery = stringToQuery.Replace("[SDK_VERSION]", SDK_VERSION); 
                stringToQuery = stringToQuery.Replace("[MOBILE_OPERATOR]", System.Net.WebUtility.UrlEncode(MOBILE_OPERATOR)); 
                stringToQuery = stringToQuery.Replace("[APP_CONNECTION]", APP_CONNECTION); 
                stringToQuery = stringToQuery.Replace("[ADVERTISER_UID]", ADVERTISER_UID); 
                stringToQuery = stringToQuery.Replace("[TOKEN_UID]", string.Empty); 
                stringToQuery = stringToQuery.Replace("[SESSION_TYPEID]", sessionTypeID.ToString());
                // Appends '&' and the current time as a count of 100-nanosecond ticks, with no
                // parameter name, so reports sent at different moments have different URLs.
                stringToQuery = stringToQuery + "&" + DateTime.UtcNow.ToFileTimeUtc();
                await http.GetStringFromWeb(stringToQuery);
            }
            catch (Exception) { } 
        }

        /// <summary>
        /// Reads the fields filled by Init, so a call made earlier gives a link with empty values.
        /// The parameters are filled, stamped with the time, Base64-encoded and then URL-encoded,
        /// so a '+' in the Base64 text shows as %2B in the link.
        /// </summary>
        public static string GetWallWebLink() 
        { 
            string stringToQuery = SYREVEX_WEB_LINK; 

            string deviceId = GetDeviceID();
            string streval = SYREVEX_WEB_LINK_STR_PARAMS.Replace("[APP_ID]", AppID);
            streval = streval.Replace("[APP_KEY]", AppKey);
            streval = streval.Replace("[DEVICE_OS]", OS_VERSION);
            streval = streval.Replace("[DEVICE_MODEL]", WebUtility.UrlEncode(DEVICE_MODEL));
            streval = streval.Replace("[SDK_VERSION]", SDK_VERSION);
            streval = streval.Replace("[MOBILE_OPERATOR]", WebUtility.UrlEncode(MOBILE_OPERATOR));
            streval = streval.Replace("[LANGUAGE]", APP_LANGUAGE);
            streval = streval.Replace("[COUNTRY]", APP_COUNTRY);
            streval = streval.Replace("[APP_UID]", APP_UID);
            streval = streval.Replace("[APP_CONNECTION]", APP_CONNECTION);
            streval = streval.Replace("[ADVERTISER_UID]", ADVERTISER_UID);
            streval = streval.Replace("[DEVICE_ID]", WebUtility.UrlEncode(deviceId));
            streval = streval + "&" + DateTime.UtcNow.ToFileTimeUtc();
            var base64 = EncodeTo64(streval);
            stringToQuery = stringToQuery.Replace("[STR]", WebUtility.UrlEncode(base64));
            return stringToQuery;
        } 
         
        /// <summary>
        /// Hashes the package-specific hardware token with MD5 and returns the 16-byte digest as 32
        /// hex characters; DeviceInfosHelper.GetDeviceID computes the same value.
        /// </summary>
        public static string GetDeviceID() 
        { 
            var hwToken = HardwareIdentification.GetPackageSpecificToken(null);
            var hardwareId = hwToken.Id;
            var hasher = HashAlgorithmProvider.OpenAlgorithm("MD5");
            var hashed = hasher.HashData(hardwareId);
            return CryptographicBuffer.EncodeToHexString(hashed);
        }

        /// <summary>
        /// The outer catch covers building the URL and the inner one covers the request, and both
        /// swallow errors. The install counts as reported only when the reply is non-empty, and
        /// only then is the first-launch session sent.
        /// </summary>
        private static async void CallInstallWebService() 
        { 
            var http = new HttpHelper(HTTP_QUERY_TIMEOUT);
            try
            {
                string stringToQuery = SYREVEX_NOTIFY_INSTALL.Replace("[APP_ID]", AppID); 
                stringToQuery = stringToQuery.Replace("[APP_KEY]", AppKey); 
                stringToQuery = stringToQuery.Replace("[DEVICE_ID]", GetDeviceID()); 
                stringToQuery = stringToQuery.Replace("[DEVICE_MODEL]", System.Net.WebUtility.UrlEncode(DEVICE_MODEL)); 
                stringToQuery = stringToQuery.Replace("[DEVICE_OS]", OS_VERSION); 
                stringToQuery = stringToQuery.Replace("[LANGUAGE]", APP_LANGUAGE); 
                stringToQuery = stringToQuery.Replace("[COUNTRY]", APP_COUNTRY); 
                stringToQuery = stringToQuery.Replace("[FINGERPRINT]", string.Empty); 
                stringToQuery = stringToQuery.Replace("[SDK_VERSION]", SDK_VERSION); 
                stringToQuery = stringToQuery.Replace("[MOBILE_OPERATOR]", System.Net.WebUtility.UrlEncode(MOBILE_OPERATOR));
                stringToQuery = stringToQuery.Replace("[APP_UID]", APP_UID);
                stringToQuery = stringToQuery.Replace("[APP_CONNECTION]", APP_CONNECTION); 
                stringToQuery = stringToQuery.Replace("[ADVERTISER_UID]", ADVERTISER_UID); 
                 
                try 
                { 
                    string result = await http.GetStringFromWeb(stringToQuery); 
                    if (!string.IsNullOrEmpty(result))
                    {
                        ApplicationData.Current.LocalSettings.Values[AbstractSettingsHelperSDK.AS20082013INSTALL_NOTIFIED] = true;
                        NotifyNewSession(FIRST_APP_LAUNCH);
                    }
                }
                catch (Exception) { } 
            }
            catch (Exception) { } 
        } 
        #endregion 
         
        #region PRIVATE METHODS 

        #endregion        
    }
} 
