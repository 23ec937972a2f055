/*
 * Sends an installation report at most until the stored settings record one. Starting tracking
 * loads the persisted settings, fills a NetworkManager with installation details and asks it to
 * report when the settings carry no reported flag. When the report completes, the event handler
 * sets the flag and saves the settings, so later starts skip the report. State moves from Idle to
 * Running and then DoneReporting.
 */
#pragma warning disable 1591

namespace TelvoVan.Universal.Controls.WinPhone.XAML.Tracking
{
    using global::System;
    using global::System.CodeDom.Compiler;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;
    using global::System.Runtime.InteropServices.WindowsRuntime;
    using global::System.Threading.Tasks;
    using global::Windows.Foundation;
    using global::Windows.Foundation.Collections;
    using global::Windows.Foundation.Metadata;
    using global::Windows.UI.Xaml;
    using global::Windows.UI.Xaml.Controls;
    using global::Windows.UI.Xaml.Controls.Primitives;
    using global::Windows.UI.Xaml.Input;
    using global::Windows.UI.Xaml.Media;
    using global::Windows.UI.Xaml.Media.Animation;
    using global::TelvoVan.Universal.WinPhone.WinRT.Core;
    using global::TelvoVan.Universal.WinPhone.WinRT.Models;

    internal static class TrackingManager
    {
        private const string ControlVersion = "9.0.0.5";

        private const string DEV_PLATFORM = "UWPXAML";

        /// <summary>
        /// Shared between ProceedTracking and the completion handler; the handler writes the
        /// reported flag into this same instance before saving it.
        /// </summary>
        private static ControlSettings3 controlSettings;

        private static TrackingState state = TrackingState.Idle;

        public static TrackingState State
        {
            get
            {
                return state;
            }

            [param: In]
            set
            {
                state = value;
            }
        }

        public static void StartTracking([In] string appId)
        {
            // No app key is passed, so the installation info is built with an empty key.
            ProceedTracking(appId, string.Empty);
        }

        private static void ProceedTracking(string appId, string appKey)
        {
            State = TrackingState.Running;
            var networkManager = new NetworkManager();
            // The handler is attached before ReportInstallation is called, so a completion raised
            // during that call is still handled.
            networkManager.InstallationLogCompleted += networkManager_InstallationLogCompleted;
            controlSettings = SettingsManager.GetSettings("8.1.0.0", false);
            networkManager.InstallationId = controlSettings.InstallationId.ToString("N");
            InstallationInfo3 installationInfo = SettingsManager.GetInstallationInfo(appId, appKey, networkManager.InstallationId, TrackingManager.DEV_PLATFORM, TrackingManager.ControlVersion);
            networkManager.InstallationInfo = installationInfo;
            // Only null triggers a report. The handler sets true, and any non-null stored value
            // skips the report.
            if (controlSettings.IsInstallationReported == null)
            {
                networkManager.ReportInstallation();
            }

            // State becomes DoneReporting right after the request is issued, without waiting for
            // the completion event, which later sets the same value again.
            State = TrackingState.DoneReporting;
        }

        private static void networkManager_InstallationLogCompleted(object sender, object e)
        {
            try
            {
                // Any exception from updating or saving is swallowed, so the State assignment
                // below still runs.
                controlSettings.IsInstallationReported = true;
                SettingsManager.SaveSettings(controlSettings);
            }
            catch
            {
            }

            State = TrackingState.DoneReporting;
        }
    }
}
