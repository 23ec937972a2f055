 
/*
 * Holds, as static members shared by all subclasses, the request URL templates, the device and app
 * values that fill them, and the integer codes used with the ad network. Each template's bracketed
 * tokens such as [APP_ID] are swapped for values with String.Replace in AdManager, whose Init
 * fills the empty device fields before any report is built. Because everything is static, a
 * process has one set of these values, and any later write by AdManager is seen by all code that
 * reads them.
 */
using BravaNor.Libs.Helpers; 
 
namespace BravaNor
{
    public abstract class AbstractAdManager
    {
        #region PUBLIC/INTERNAL CONSTANTS 
        internal static int DEFAULT_CAMPAIGN_ID = 2; 
        /// <summary>
        /// Static initializers run top to bottom, so this line must stay above the templates that
        /// concatenate it: if it were moved below them, it would still be null when they are built
        /// and each would start with its path and no host.
        /// </summary>
        protected static string AD_NETWORK_URL = "http://ads.sdkhost.example"; 
        /// <summary>
        /// The [STR] placeholder receives the Base64 form of SYREVEX_WEB_LINK_STR_PARAMS after its
        /// own placeholders are filled.
        /// </summary>
        protected static string SYREVEX_WEB_LINK = "http://web.sdkhost.example/wall?str=[STR]";
        /// <summary>
        /// AdManager fills [FINGERPRINT] with an empty string, so fp= goes out with no value; a
        /// token with no matching Replace call would stay literally in the URL.
        /// </summary>
        protected static string SYREVEX_NOTIFY_INSTALL = AD_NETWORK_URL + "/syrevex/Tracking/Add?did=[DEVICE_ID]&did2=[ADVERTISER_UID]&aid=[APP_ID]&akey=[APP_KEY]&dmodel=[DEVICE_MODEL]&os=[DEVICE_OS]&fp=[FINGERPRINT]&sdkv=[SDK_VERSION]&mop=[MOBILE_OPERATOR]&appuid=[APP_UID]&conn=[APP_CONNECTION]&lang=[LANGUAGE]&country=[COUNTRY]"; 
        /// <summary>
        /// [SESSION_TYPEID] receives FIRST_APP_LAUNCH or OTHER_APP_LAUNCH as a number, and
        /// [TOKEN_UID] is filled with an empty string.
        /// </summary>
        protected static string SYREVEX_SESSION_URL = AD_NETWORK_URL + "/syrevex/Tracking/AddStat/session?aid=[APP_ID]&akey=[APP_KEY]&os=[DEVICE_OS]&lang=[LANGUAGE]&country=[COUNTRY]&sdkv=[SDK_VERSION]&dmodel=[DEVICE_MODEL]&duid=[DEVICE_ID]&advuid=[ADVERTISER_UID]&tokenuid=[TOKEN_UID]&mop=[MOBILE_OPERATOR]&conn=[APP_CONNECTION]&stypeid=[SESSION_TYPEID]";
        /// <summary>
        /// Has no host: it is a query string that AdManager.GetWallWebLink fills, stamps with the
        /// current time, encodes and places into the [STR] token.
        /// </summary>
        protected static string SYREVEX_WEB_LINK_STR_PARAMS = "aid=[APP_ID]&akey=[APP_KEY]&os=[DEVICE_OS]&dmodel=[DEVICE_MODEL]&sdkv=[SDK_VERSION]&mop=[MOBILE_OPERATOR]&lang=[LANGUAGE]&country=[COUNTRY]&appuid=[APP_UID]&conn=[APP_CONNECTION]&deviceID=[DEVICE_ID]&advertiserUDID=[ADVERTISER_UID]";
        /// <summary>
        /// These templates also need per-ad values such as [CAMPAIGN_ID] or [APPDEALS_DEAL_ID],
        /// which no static field here supplies, so whoever fills them must pass those values in.
        /// </summary>
        protected static string SYREVEX_ADD_DISPLAY_URL = AD_NETWORK_URL + "/syrevex/Tracking/AddStat/display?aid=[APP_ID]&akey=[APP_KEY]&cid=[CAMPAIGN_ID]&os=[DEVICE_OS]&lang=[LANGUAGE]&country=[COUNTRY]&sdkv=[SDK_VERSION]&advuid=[ADVERTISER_UID]";
        protected static string SYREVEX_ADD_APPDEALS_CLICK_URL = AD_NETWORK_URL + "/syrevex/Tracking/AddStat/click?aid=[APP_ID]&akey=[APP_KEY]&cid=[CAMPAIGN_ID]&dealid=[APPDEALS_DEAL_ID]&os=[DEVICE_OS]&lang=[LANGUAGE]&country=[COUNTRY]&sdkv=[SDK_VERSION]";
        protected static string SYREVEX_ADD_AUTOPROMO_CLICK_URL = AD_NETWORK_URL + "/syrevex/Tracking/AddStat/click?aid=[APP_ID]&akey=[APP_KEY]&cid=[CAMPAIGN_ID]&dealid=[APPDEALS_DEAL_ID]&os=[DEVICE_OS]&appadvertised=[APP_ADVERTISED_ID]&lang=[LANGUAGE]&country=[COUNTRY]&sdkv=[SDK_VERSION]";
        protected static string SYREVEX_CAMPAIGN_URL = AD_NETWORK_URL + "/syrevex/REST/v1/campaigns/?format=json&aid=[APP_ID]&akey=[APP_KEY]&filter=syrevexwall&os=[DEVICE_OS]&dmodel=[DEVICE_MODEL]&sdkv=[SDK_VERSION]&mop=[MOBILE_OPERATOR]&lang=[LANGUAGE]&country=[COUNTRY]&appuid=[APP_UID]&conn=[APP_CONNECTION]&advuid=[ADVERTISER_UID]";
        protected static string SYREVEX_CAMPAIGN_URL_v2 = AD_NETWORK_URL + "/syrevex/REST/v2/campaigns/?format=json&aid=[APP_ID]&akey=[APP_KEY]&lang=[LANGUAGE]&country=[COUNTRY]&os=[DEVICE_OS]&ctypeid=[CAMPAIGN_TYPE]&sh=[SCREEN_HEIGHT]&sw=[SCREEN_WIDTH]&o=[ORIENTATION]&duid=[DEVICE_ID]&advuid=[ADVERTISER_UID]&tokenuid=[TOKEN_UID]&mop=[MOBILE_OPERATOR]&conn=[APP_CONNECTION]&cid=[CAMPAIGN_ID]&appuid=[APP_UID]&adkind=[AD_KIND]&advuid=[ADVERTISER_ID]";
        protected static string SYREVEX_ADACTION_URL = AD_NETWORK_URL + "/syrevex/Tracking/AddStat/adaction?aid=[APP_ID]&akey=[APP_KEY]&os=[DEVICE_OS]&adactionid=[ACTION_ID]&cid=[CAMPAIGN_ID]&dmodel=[DEVICE_MODEL]&sdkv=[SDK_VERSION]&lang=[LANGUAGE]&country=[COUNTRY]&mop=[MOBILE_OPERATOR]&conn=[APP_CONNECTION]&advuid=[ADVERTISER_UID]&tokenuid=[TOKEN_UID]&duid=[DEVICE_ID]&ctypeid=[CAMPAIGN_TYPE]";
        protected static string SYREVEX_EMAIL = "contact@sdkhost.example";
        protected static string SYREVEX_WEBSITE = "http://www.sdkhost.example";

        /// <summary>
        /// Sent unchanged as sdkv in the reports and in the wall link parameters.
        /// </summary>
        protected static string SDK_VERSION = "1.1";
        /// <summary>
        /// These stay empty until AdManager.Init runs InitializeDeviceInfo, so a URL built earlier
        /// carries empty values, for example lang= with nothing after it.
        /// </summary>
        protected static string APP_LANGUAGE = string.Empty;
        protected static string APP_COUNTRY = string.Empty;
        protected static string OS_VERSION = string.Empty;
        protected static string DEVICE_MODEL = string.Empty;
        /// <summary>
        /// Internal rather than protected, like APP_CONNECTION and ADVERTISER_UID, so other classes
        /// in the assembly can read it too.
        /// </summary>
        internal static string MOBILE_OPERATOR = string.Empty;
        protected static string APP_UID = string.Empty;
        /// <summary>
        /// Holds a label set by AdManager.SetNetworkConnectionType, which
        /// IsFastNetworkConnectionAvailable compares by exact, case-sensitive match.
        /// </summary>
        internal static string APP_CONNECTION = string.Empty;
        internal static string ADVERTISER_UID = string.Empty;

        internal const int CAMPAIGN_TYPE_WALL = 5; 
        internal const int CAMPAIGN_TYPE_INTERSTITIAL = 3; 
        /// <summary>
        /// A count of seconds: HttpHelper uses it as its timer interval, so each request made with
        /// it is aborted after ten seconds.
        /// </summary>
        internal const int HTTP_QUERY_TIMEOUT = 10; 
         
        internal const int AD_ACTION_NOT_INTERESTED = 3; 
        internal const int AD_ACTION_MORE_OFFERS = 4; 
        internal const int AD_ACTION_REMOVE_ADS = 5; 
        internal const int AD_ACTION_CLOSE_ADS = 6; 
         
        internal const int INTERSTITIAL_NO_AD = -1; 
        internal const int INTERSTITIAL_PAID_AD = 1; 
        internal const int INTERSTITIAL_WALL_AD = 2; 
         
        internal const int TARGET_APP_DOWNLOAD = 1; 
        internal const int TARGET_WEB_MOBILE = 2; 
        internal const int TARGET_CLICK_TO_CALL = 3; 
        internal const int TARGET_CLICK_TO_VIDEO = 4; 
         
        internal const int AD_TYPE_FULL_INTERSTITIAL_NATIVE = 3; 
        internal const int AD_TYPE_FULL_INTERSTITIAL_HTML = 7; 
        internal const int AD_TYPE_MEDIUM_SQUARE_PICTURE = 10; 
        internal const int AD_TYPE_SQUARE_APP_INFO = 11; 
        internal const int AD_TYPE_MEDIUM_SQUARE_PICTURE_HTML = 12; 
        internal const int AD_TYPE_FULL_SQUARE_PICTURE_NATIVE = 13; 
        internal const int AD_TYPE_FULL_SQUARE_PICTURE_HTML = 14; 
         
        /// <summary>
        /// Passed to AdManager.NotifyNewSession and sent as stypeid: 1 right after a confirmed
        /// install report, 2 on later launches.
        /// </summary>
        internal const int FIRST_APP_LAUNCH = 1; 
        internal const int OTHER_APP_LAUNCH = 2; 
         
        internal const int AD_KIND_STANDARD = 1; 
        internal const int AD_KIND_BONUS = 2; 
         
        internal const int SYSTEM_TRAY_PORTRAIT_HEIGHT = 32; 
        internal const int SYSTEM_TRAY_LANDSCAPE_HEIGHT = 72; 
        #endregion  
        #region PUBLIC/INTERNAL METHODS 
        #endregion  
        #region PRIVATE METHODS 
         
         
        #endregion        
    }
}
