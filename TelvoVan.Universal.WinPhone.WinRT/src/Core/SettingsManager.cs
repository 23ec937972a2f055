/*
 * Gathers installation details and persists control settings in app local settings.
 * GetInstallationInfo fills an InstallationInfo3 from its arguments, the device, the language
 * preferences and the internet connection. GetSettings reads a composite value stored under the
 * "controlSettings" key in the "_TelvoVan" container. It creates fresh settings with a new
 * installation Guid when none are stored, or when a reset is requested and the stored control
 * version differs. SaveSettings writes the composite with the same key names that GetSettings
 * reads, so the two must be changed together.
 */
using System;
using System.Runtime.InteropServices;

using Windows.Storage;
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Windows.Security.ExchangeActiveSyncProvisioning;
using System.Globalization;
using Windows.System.UserProfile;
using Windows.Globalization;
using Windows.Networking.Connectivity;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    internal sealed class SettingsManager
    {
        public static InstallationInfo3 GetInstallationInfo([In] string appId, [In] string adUnitId, [In] string installationId, [In] string devPlatform, [In] string controlVersion)
        {
            InstallationInfo3 installationInfo = new InstallationInfo3();

            // Any exception in this block is caught and the object is still returned, keeping
            // whatever fields were set before the failure.
            try
            {
                installationInfo.AppId = appId;
                installationInfo.AdUnitId = adUnitId;
                installationInfo.InstallationId = installationId;
                installationInfo.ControlVersion = controlVersion;

                EasClientDeviceInformation deviceInfo = new EasClientDeviceInformation();
                installationInfo.DeviceManufacturer = deviceInfo.SystemManufacturer;
                installationInfo.DeviceName = deviceInfo.SystemProductName;
                installationInfo.OSPlatform = deviceInfo.OperatingSystem;
                installationInfo.DevPlatform = devPlatform;

                // Only the first preferred language is used, and its tag fills both
                // PreferredLanguage and UICulture. Culture comes separately from the .NET current
                // culture.
                string language = GlobalizationPreferences.Languages[0];
                Windows.Globalization.Language preferredLanguage = new Windows.Globalization.Language(language);
                installationInfo.PreferredLanguage = preferredLanguage.LanguageTag;
                installationInfo.UICulture = preferredLanguage.LanguageTag;
                installationInfo.Culture = CultureInfo.CurrentCulture.Name;

                ConnectionProfile connectionProfile = NetworkInformation.GetInternetConnectionProfile();
                // Without an internet connection profile, ConnectionType stays null.
                if (connectionProfile != null)
                {
                    // The IANA interface type is a number, so it is stored in its decimal text
                    // form.
                    installationInfo.ConnectionType = connectionProfile.NetworkAdapter.IanaInterfaceType.ToString();
                }
            }
            catch (Exception e)
            {
                
                }
           
            return installationInfo;
        }

        /// <summary>
        /// Loads settings persisted in the _TelvoVan container, or creates and saves fresh ones
        /// with a new installation id when none exist.
        /// </summary>
        public static ControlSettings3 GetSettings([In] string controlVersion, [In] bool resetConfig)
        {
            // Both the container and the stored composite must exist; otherwise new settings are
            // created and saved.
            if ((ApplicationData.Current.LocalSettings.Containers.ContainsKey("_TelvoVan")) &&
                           (ApplicationData.Current.LocalSettings.Containers["_TelvoVan"].Values.ContainsKey("controlSettings")))
            {
                //Load Persisted Settings
                ApplicationDataCompositeValue controlSettings = ApplicationData.Current.LocalSettings.Containers["_TelvoVan"].Values["controlSettings"] as ApplicationDataCompositeValue;
                bool controlVersionNotPresent = false;

                // A missing version is filled with the current one in the loaded composite, and
                // the flag records that it was absent. After this, the comparison below cannot
                // tell the two cases apart.
                if (!controlSettings.ContainsKey("ControlVersion"))
                {
                    controlSettings["ControlVersion"] = controlVersion;
                    controlVersionNotPresent = true;
                }

                if (resetConfig)
                {
                    // A reset replaces the settings, including the installation id, only when the
                    // version was absent or differs. For example, stored "1.0" with current "1.1"
                    // resets; stored "1.1" with current "1.1" loads as stored. Without
                    // resetConfig, a different stored version is loaded unchanged.
                    if ((controlVersionNotPresent) || ((string)controlSettings["ControlVersion"] != controlVersion))
                    {
                        return CreateSettings(controlVersion);
                    }
                }

                ControlSettings3 settings = new ControlSettings3();
                // The direct cast requires the stored value to be a Guid. The fields below use as,
                // so a value of another type loads as null.
                settings.InstallationId = (Guid)controlSettings["InstallationId"];
                // Only a stored true counts as reported; anything else loads as null, so the
                // installation is reported again.
                if (controlSettings["InstallationReportedOn"] as bool? == true)
                {
                    settings.IsInstallationReported = true;
                }
                else
                {
                    settings.IsInstallationReported = null;
                }
                settings.ClickedAdId = controlSettings["ClickedAdId"] as int?;
                settings.ViewMode = controlSettings["ViewMode"] as string;
                settings.AdSize = controlSettings["AdSize"] as string;

                // This is the current version when the stored composite had none.
                settings.ControlVersion = controlSettings["ControlVersion"] as string;

                return settings;
            }
            else
                return CreateSettings(controlVersion);
        }

        static ControlSettings3 CreateSettings(string controlVersion)
        {
            ControlSettings3 settings = new ControlSettings3();
            // Apart from the id and the version, all fields start as null.
            settings.InstallationId = Guid.NewGuid();
            settings.ControlVersion = controlVersion;

            try
            {
                // A failed save is caught, and the unsaved settings are still returned. A later
                // GetSettings that finds nothing stored will then create another installation id.
                SaveSettings(settings);
            }
            catch (Exception e)
            {
                
                }
            return settings;
        }

        public static void SaveSettings([In] ControlSettings3 settings)
        {
            ApplicationDataContainer localStorage = ApplicationData.Current.LocalSettings;
            // Always opens the container if it exists or creates it, so the check below normally
            // passes.
            localStorage.CreateContainer("_TelvoVan", ApplicationDataCreateDisposition.Always);
            if (localStorage.Containers.ContainsKey("_TelvoVan"))
            {
                // A new composite replaces the whole stored value, so any key not written here is
                // dropped.
                ApplicationDataCompositeValue controlSettings = new ApplicationDataCompositeValue();
                controlSettings["InstallationId"] = settings.InstallationId;
                controlSettings["ClickedAdId"] = settings.ClickedAdId;

                if (settings.IsInstallationReported != null)
                {
                    controlSettings["InstallationReportedOn"] = settings.IsInstallationReported;
                }
                else
                {
                    controlSettings["InstallationReportedOn"] = null;
                }
                controlSettings["ViewMode"] = settings.ViewMode;
                controlSettings["AdSize"] = settings.AdSize;
                controlSettings["ControlVersion"] = settings.ControlVersion;

                // save composite to the container          
                localStorage.Containers["_TelvoVan"].Values["controlSettings"] = controlSettings;
            }
        }
    }
}
