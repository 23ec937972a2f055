/*
 * Names the local-settings keys that AdManager reads and writes for the install flag, the launch
 * count and the last launch time.
 */
namespace BravaNor.Libs.Helpers 
{ 
    public abstract class AbstractSettingsHelperSDK
    {
        #region PUBLIC CONSTANTS 
        public static string AS20082013INSTALL_NOTIFIED = "AS20082013InstallNotified"; 
        public static string AS20082013FIRST_LAUNCH = "AS20082013FirstLaunch"; 
        public static string AS20082013DATE_LAST_LAUNCH = "AS20082013DateLaunch"; 
        public static string AS20082013NUMBER_OF_LAUNCHES = "AS20082013NumberOfLaunch"; 
        #endregion 
    }
} 
