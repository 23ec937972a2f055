/*
 * Holds the library's static state and the public call that starts it with an app key. Initialize
 * marks the control as initialized, stores the key, and reports the installation. The report
 * builds a network manager that carries screen details, loads saved settings, and creates
 * installation info from the installation id, platform name and control version. The report is
 * sent only while the settings have no installation-reported value. When the network manager
 * reports completion, the flag is set and saved. Because it reads Window.Current and the current
 * view's display information, Initialize needs a thread that has a current window.
 */
using Windows.ApplicationModel;
using Windows.ApplicationModel.Core;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Popups;
using TelvoVan.Universal.WinPhone.WinRT.Core;
using TelvoVan.Universal.WinPhone.WinRT.Interstitials.Core;
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml;

namespace TelvoVan.Universal.Controls.WinPhone.XAML
{
    public static class TelvoVanClient
    {
        #region Private static fields
        internal const string ControlVersion = "9.0.0.5";
        /// <summary>
        /// Set by Initialize and never cleared here.
        /// </summary>
        internal static bool IsInitialized = false;
        internal static bool IsInterstitialShowing = false;
        private const string DevPlatform = "UWPXAML";
        private static InstallationInfo3 installationInfo;
        private static ControlSettings3 controlSettings;
        private static string appKey;
        #endregion

        #region Internal static properties
        internal static InstallationInfo3 InstallationInfo
        {
            get { return installationInfo; }
            private set { installationInfo = value; }
        }

        internal static string AppKey
        {
            get { return appKey; }
            set { appKey = value; }
        }
        #endregion

        #region Public API
        /// <summary>Initializes the TelvoVan control.</summary>
        /// <param name="appKey">Unique key for your app.</param>
        public static void Initialize(string appKey)
        {
            // Set before the report runs, so it stays true even if reporting throws.
            IsInitialized = true;
            AppKey = appKey;
            ReportInstallation(AppKey);
        }
        #endregion

        #region Private API
        private static void ReportInstallation(string appKey)
        {
            //initialize network manager
            AdNetworkManager networkManager = new AdNetworkManager();
            SetWPScreenInformation(networkManager);
            // Subscribed before the report is sent, so the completion is handled even if it is
            // raised during the call.
            networkManager.InstallationLogCompleted += networkManager_InstallationLogCompleted;
            //get settings
            controlSettings = InterstitialSettingsManager2.GetSettings("8.1.0.0", false);
            // The installation id is formatted with the "N" specifier before it is combined with
            // the platform name and control version.
            InstallationInfo = InterstitialSettingsManager2.GetInstallationInfo(controlSettings.InstallationId.ToString("N"), DevPlatform, ControlVersion);
            //report install
            networkManager.InstallationInfo = InstallationInfo;
            // Only a flag that is not set triggers a report, so the installation is sent until a
            // report completes and is saved.
            if (!controlSettings.IsInstallationReported.HasValue)
            {
                // The caller's key is passed here, which is the same value just stored in AppKey.
                networkManager.ReportInstallation(appKey);
            }
        }

        private static void networkManager_InstallationLogCompleted(object sender, object e)
        {
            try
            {
                // Any exception from setting or saving the flag is swallowed, so a failed save
                // neither stops the app nor raises an error.
                controlSettings.IsInstallationReported = true;
                InterstitialSettingsManager2.SaveSettings(controlSettings);
            }
            catch
            { }
        }

        private static void SetWPScreenInformation(AdNetworkManager networkManager)
        {
            if (networkManager == null) return;
            // An existing screen description is kept as it is.
            if (networkManager.ScreenInformation != null) return;

            var bounds = Window.Current.Bounds;
            // The bounds are in view pixels, and this factor converts them to physical pixels for
            // the size, DPI and diagonal helpers.
            var rawPixelsPerViewPixel = Windows.Graphics.Display.DisplayInformation.GetForCurrentView().RawPixelsPerViewPixel;
            ScreenInformation2 screenInformation = new ScreenInformation2
            {
                Diagonal = ScreenHelper.GetDiagonal(bounds, rawPixelsPerViewPixel),
                DPI = ScreenHelper.GetDPI(bounds, rawPixelsPerViewPixel),
                Width = ScreenHelper.GetWidth(bounds, rawPixelsPerViewPixel),
                Height = ScreenHelper.GetHeight(bounds, rawPixelsPerViewPixel),
                ResolutionScale = (int)Windows.Graphics.Display.DisplayInformation.GetForCurrentView().ResolutionScale
            };
            networkManager.ScreenInformation = screenInformation;
        }
        #endregion
    }
}
