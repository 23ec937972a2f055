/*
 * Builds installation details from device, language and network APIs. It also loads, creates or
 * saves per-installation control settings in the app's local settings, under the "controlSettings"
 * composite in the "_TelvoVan" container. GetSettings returns the stored composite as a
 * ControlSettings3, or calls CreateSettings, which makes a fresh InstallationId and persists it
 * through SaveSettings. SaveSettings rewrites the whole composite, so every field must be set on
 * the object before saving.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.Storage;

namespace TelvoVan.Universal.WinPhone.WinRT.Interstitials.Core
{
    internal static class InterstitialSettingsManager2
    {
        /// <summary>
        /// Fills fields in order and stops at the first exception, which is swallowed, so the
        /// caller can get a partly filled object; for example, an empty language list throws at
        /// Languages[0] and leaves the language, culture and connection fields unset.
        /// </summary>
        public static Models.InstallationInfo3 GetInstallationInfo([In]    string installationId,
                                                   [In]    string devPlatform,
                                                   [In]    string controlVersion)
        {
            Models.InstallationInfo3 installationInfo = new Models.InstallationInfo3();
            try
            {
                installationInfo.InstallationId = installationId;
                installationInfo.ControlVersion = controlVersion;

                var deviceInfo = new EasClientDeviceInformation();
                installationInfo.DeviceManufacturer = deviceInfo.SystemManufacturer;
                installationInfo.DeviceName = deviceInfo.SystemProductName;
                installationInfo.OSPlatform = deviceInfo.OperatingSystem;
                installationInfo.DevPlatform = devPlatform;
                
                var preferredLanguage = Windows.System.UserProfile.GlobalizationPreferences.Languages[0];
                var preferredCulture = new Windows.Globalization.Language(preferredLanguage);
                installationInfo.PreferredLanguage = preferredCulture.LanguageTag;
                installationInfo.UICulture = preferredCulture.LanguageTag;
                installationInfo.Culture = System.Globalization.CultureInfo.CurrentCulture.Name;

                // With no internet connection profile, ConnectionType is left unset.
                var profile = Windows.Networking.Connectivity.NetworkInformation.GetInternetConnectionProfile();
                if (profile != null)
                {
                    installationInfo.ConnectionType = profile.NetworkAdapter.IanaInterfaceType.ToString();
                }

            }
            catch
            {
            }

            return installationInfo;
        }

        /// <summary>
        /// Returns the stored settings unless none exist, or resetConfig is set and the stored
        /// version is missing or differs; in those cases a new installation is created and saved.
        /// Example: stored "1.0" and requested "1.1" give a new InstallationId when resetConfig is
        /// true, while false returns the old id with "1.0".
        /// </summary>
        public static Models.ControlSettings3 GetSettings([In]    string controlVersion,
                                          [In]    bool resetConfig)
        {
            if (ApplicationData.Current.LocalSettings.Containers.ContainsKey("_TelvoVan") &&
                ApplicationData.Current.LocalSettings.Containers["_TelvoVan"].Values.ContainsKey("controlSettings"))
            {
                var controlSettingsComposite = ApplicationData.Current.LocalSettings.Containers["_TelvoVan"].Values["controlSettings"] as ApplicationDataCompositeValue;
                bool controlVersionNotPresent = false;

                // A composite lacking ControlVersion gets the requested one filled in, and the
                // flag counts this as a version change for the reset check.
                if (controlSettingsComposite != null && !controlSettingsComposite.ContainsKey("ControlVersion"))
                {
                    controlSettingsComposite["ControlVersion"] = controlVersion;
                    controlVersionNotPresent = true;
                }

                if (controlSettingsComposite != null &&
                    resetConfig && 
                    (controlVersionNotPresent || (string)controlSettingsComposite["ControlVersion"] != controlVersion))
                {
                    return CreateSettings(controlVersion);
                }
                else
                {
                    //return Settings
                    Models.ControlSettings3 controlSettings = new Models.ControlSettings3();
                    // A stored value that is not a composite yields default settings here, and
                    // nothing is saved.
                    if (controlSettingsComposite != null)
                    {
                        // InstallationId must be stored as a Guid; the unboxing cast throws
                        // otherwise, and this method does not catch the exception.
                        controlSettings.InstallationId = (Guid)controlSettingsComposite["InstallationId"];
                        // Only a stored true counts as reported; anything else loads as null, so
                        // the installation is reported again.
                        if (controlSettingsComposite["InstallationReportedOn"] as bool? == true)
                            controlSettings.IsInstallationReported = true;
                        else
                            controlSettings.IsInstallationReported = null;
                        // The as casts turn differently typed values into null instead of
                        // throwing.
                        controlSettings.ClickedAdId = controlSettingsComposite["ClickedAdId"] as int?;
                        controlSettings.ViewMode = controlSettingsComposite["ViewMode"] as string;
                        controlSettings.AdSize = controlSettingsComposite["AdSize"] as string;
                        controlSettings.ControlVersion = controlSettingsComposite["ControlVersion"] as string;
                    }
                    return controlSettings;
                }
            }
            else
                return CreateSettings(controlVersion);
        }

        /// <summary>
        /// Gives a new installation a fresh Guid; a failed save is swallowed, so the settings are
        /// still returned, but the next GetSettings may create another Guid.
        /// </summary>
        private static Models.ControlSettings3 CreateSettings(string controlVersion)
        {
            var settings = new Models.ControlSettings3();
            settings.InstallationId = Guid.NewGuid();
            settings.ControlVersion = controlVersion;

            try
            {
                SaveSettings(settings);
            }
            catch
            {
            }

            return settings;
        }

        public static void SaveSettings([In]    Models.ControlSettings3 settings)
        {
            var container = ApplicationData.Current.LocalSettings;
            // The Always disposition opens the container if it exists and creates it otherwise, so
            // the check below normally passes.
            container.CreateContainer("_TelvoVan", ApplicationDataCreateDisposition.Always);
            if (container.Containers.ContainsKey("_TelvoVan"))
            {
                ApplicationDataCompositeValue composite = new ApplicationDataCompositeValue();

                composite["InstallationId"] = settings.InstallationId;
                composite["ClickedAdId"] = settings.ClickedAdId;
                // Null is stored when reporting is unknown; GetSettings reads any non-true value
                // back as null.
                if (settings.IsInstallationReported.HasValue)
                    composite["InstallationReportedOn"] = settings.IsInstallationReported;
                else
                    composite["InstallationReportedOn"] = null;
                composite["ViewMode"] = settings.ViewMode;
                composite["AdSize"] = settings.AdSize;
                composite["ControlVersion"] = settings.ControlVersion;

                // Replacing the whole composite drops any keys not written above.
                container.Containers["_TelvoVan"].Values["controlSettings"] = composite;
            }
        }

    }
}
