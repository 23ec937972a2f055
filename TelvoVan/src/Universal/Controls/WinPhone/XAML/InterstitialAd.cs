/*
 * Shows full-screen interstitial ads in a Popup on Windows Phone. The load and show methods, each
 * with an awaitable and an event-driven form, ask the AdNetworkManager for an ad, fetch its image
 * and store both in InterstitialAdCache. A show uses a cached ad at once or, when none is cached,
 * sets needToShow so that the manager's AdLoaded event opens the popup.
 * TelvoVanClient.IsInterstitialShowing is a shared flag: it is set when a show begins and cleared
 * on load errors and on close, so a show request made while it is set returns without doing
 * anything. Once the popup opens, two one-second timers block early taps and log one impression.
 */
namespace TelvoVan.Universal.Controls.WinPhone.XAML
{
    using TelvoVan.Universal.WinPhone.WinRT.Core;
    using TelvoVan.Universal.WinPhone.WinRT.Models;
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using Windows.Devices.Enumeration.Pnp;
    using Windows.Foundation;
    using Windows.Graphics.Display;
    using Windows.Phone.UI.Input;
    using Windows.UI.Core;
    using Windows.UI.ViewManagement;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls.Primitives;
    using Windows.UI.Xaml.Input;
    using Windows.UI.Xaml.Media.Imaging;

    public sealed partial class InterstitialAd
    {
        /// <summary>
        /// Property key requested from the root device; its value is read by GetWindowsVersionAsync
        /// as a dotted version string.
        /// </summary>
        const string DeviceDriverVersionKey = "{A8B865DD-2E3D-4094-AD97-E593A70C75D6},3";
        const string RootQuery = "System.Devices.ContainerId:=\"{00000000-0000-0000-FFFF-FFFFFFFFFFFF}\"";
        const string RootContainer = "{00000000-0000-0000-FFFF-FFFFFFFFFFFF}";
        const string HalDeviceClass = "4d36e966-e325-11ce-bfc1-08002be10318";
        /// <summary>
        /// Appended to every property request in GetHalDevice, and the value of each device's last
        /// property is compared with HalDeviceClass.
        /// </summary>
        const string DeviceClassKey = "{A45C254E-DF1C-4EFD-8020-67D146A850E0},10";
        const string NotInitializedString = "Not initialized. You need to call TelvoVanClient.Initialize method in the App.xaml.cs OnLaunched method";

        /// <summary>
        /// Ad being shown; impression logging, click handling, popup building and OnClosed all read
        /// it, so it must be set before ShowPopup runs.
        /// </summary>
        private InterstitialAdInfo2 currentAd;
        private BitmapImage cachedBitmapImage;
        private AdNetworkManager networkManager;
        /// <summary>
        /// Set by ShowAd when the cache is empty, so the next AdLoaded event opens the popup
        /// instead of only caching the ad.
        /// </summary>
        private bool needToShow;
        private readonly Popup popup;
        private DispatcherTimer loggingTimer;
        private DispatcherTimer delayTimer;
        /// <summary>
        /// Captured at construction on the creating thread; ClosePopup marshals its work onto it.
        /// </summary>
        private CoreDispatcher dispatcher;

        /// <summary>
        /// Keeps only the first two dotted parts of the version value, e.g. "10.0.10565.1061"
        /// splits into four parts and Take(2) joins "10" and "0" back into "10.0". It returns null
        /// when no matching device or no such property is found.
        /// </summary>
        static async Task<string> GetWindowsVersionAsync()
        {
            var versionObject = await GetHalDevice(DeviceDriverVersionKey);

            //10.0.10565.1061
            if (versionObject != null && versionObject.Properties.ContainsKey(DeviceDriverVersionKey))
            {
                var fullVersion = versionObject.Properties[DeviceDriverVersionKey].ToString();
                var versionParts = fullVersion.Split('.');
                return String.Join(".", versionParts.Take(2).ToArray());
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Queries devices in the root container for the requested properties plus DeviceClassKey
        /// and returns the first device whose last property value, as text, equals HalDeviceClass.
        /// Any exception from the query is swallowed and gives null, as does finding no match.
        /// </summary>
        static async Task<PnpObject> GetHalDevice(params string[] properties)
        {
            try
            {
                var requestedProperties = properties.Concat(new[] { DeviceClassKey });
                var rootDevices = await PnpObject.FindAllAsync(
                    PnpObjectType.Device,
                    requestedProperties,
                    RootQuery
                    ).AsTask();

                PnpObject result = rootDevices.Where(d => d.Properties != null && d.Properties.Any())
                    .Select(rootDevice => new
                    {
                        rootDevice,
                        lastProperty = rootDevice.Properties.Last()
                    })
                    .Where(d => d.lastProperty.Value != null)
                    .Where(d => d.lastProperty.Value.ToString().Equals(HalDeviceClass))
                    .Select(d => d.rootDevice)
                    .FirstOrDefault();

                return result;
            }
            catch (Exception) { }

            return null;
        }

        /// <summary>
        /// Creates a live ad; throws if TelvoVanClient is not initialized.
        /// </summary>
        public InterstitialAd([In] string adUnitId)
        {
            popup = new Popup();
            IsTest = false;
            Initialize(adUnitId, false);
        }

        public InterstitialAd([In] string adUnitId, [In] bool isTest)
        {
            popup = new Popup();
            IsTest = false;
            Initialize(adUnitId, isTest);
        }

        private void Initialize(string adUnitId, bool isTest)
        {
            // Construction fails with an exception unless TelvoVanClient has been initialized
            // first.
            if (!TelvoVanClient.IsInitialized)
            {
                throw new Exception(NotInitializedString);
            }

            try
            {
                // GetForCurrentThread can fail off the UI thread; the failure is ignored and
                // dispatcher stays null.
                dispatcher = CoreWindow.GetForCurrentThread().Dispatcher;
            }
            catch { }

            IsTest = isTest;
            AdUnitId = adUnitId;
            networkManager = new AdNetworkManager();
            networkManager.InstallationInfo = TelvoVanClient.InstallationInfo;
            // Runs in the background and is not awaited, so OsVersion is filled in only when the
            // lookup finishes and stays null if no version is found.
            Task.Run(async () => networkManager.OsVersion = await GetWindowsVersionAsync());

            networkManager.AdLoaded += OnNetworkManagerAdLoaded;
            networkManager.AdLoadingError += OnAdLoadingError;
            networkManager.NoAd += OnNoAd;

            // Fires once one second after the popup opens, so an impression is logged only for an
            // ad that stayed on screen that long.
            loggingTimer = new DispatcherTimer();
            loggingTimer.Interval = TimeSpan.FromSeconds(1);
            loggingTimer.Tick += OnLoggingTimerTick;

            // Runs for one second after the popup opens; taps on the ad are ignored while it is
            // enabled.
            delayTimer = new DispatcherTimer();
            delayTimer.Interval = TimeSpan.FromSeconds(1);
            delayTimer.Tick += delayTimer_Tick;

            var displayInformation = DisplayInformation.GetForCurrentView();
            displayInformation.OrientationChanged += InterstitialAd_OrientationChanged;
        }

        void delayTimer_Tick(object sender, object e)
        {
            delayTimer.Stop();
        }

        void OnLoggingTimerTick(object sender, object e)
        {
            // An ad closed within the first second logs no impression.
            if (!popup.IsOpen)
            {
                return;
            }

            if (loggingTimer == null || !loggingTimer.IsEnabled)
            {
                return;
            }

            // Stopping the timer before logging makes the impression a one-off for this showing.
            loggingTimer.Stop();

            LogImpression(TelvoVanClient.AppKey);
        }

        void OnNoAd(object sender, NoAdEventArgs2 e)
        {
            OnNoAd(e.Message);
        }

        /// <summary>
        /// With needToShow set, the popup opens with the ad's image URL at once. Otherwise the
        /// image bytes are fetched and decoded and the ad is cached. A null ad, missing bytes, a
        /// failed decode or any exception reports "Failed to load an ad" and clears the showing
        /// flag.
        /// </summary>
        async void OnNetworkManagerAdLoaded(object sender, InterstitialAdLoadedEventArgs2 e)
        {
            if (e.NewAd == null)
            {
                OnAdLoadingError(new Exception("Failed to load an ad"));
                TelvoVanClient.IsInterstitialShowing = false;
                return;
            }

            if (needToShow)
            {
                currentAd = e.NewAd;
                needToShow = false;
                ShowPopup(false);
                return;
            }

            try
            {
                var bytesLoadResult = await networkManager.LoadAdImageAsync(e.NewAd);
                var imageBytes = bytesLoadResult as byte[];
                if (imageBytes == null)
                {
                    OnAdLoadingError(new Exception("Failed to load an ad"));
                    TelvoVanClient.IsInterstitialShowing = false;
                    return;
                }

                var bitmapImage = BitmapImageHelper.CreateBitmapImage(imageBytes);
                if (bitmapImage == null)
                {
                    OnAdLoadingError(new Exception("Failed to load an ad"));
                    TelvoVanClient.IsInterstitialShowing = false;
                    return;
                }

                InterstitialAdCache.Cache(e.NewAd, bitmapImage);
                OnAdLoaded(e.NewAd);
            }
            catch
            {
                OnAdLoadingError(new Exception("Failed to load an ad"));
                TelvoVanClient.IsInterstitialShowing = false;
            }
        }

        /// <summary>
        /// Clears the shared flag first so a later show request is not blocked by this failed load.
        /// </summary>
        void OnAdLoadingError(object sender, InterstitialAdLoadingErrorEventArgs2 e)
        {
            TelvoVanClient.IsInterstitialShowing = false;
            OnAdLoadingError(e.Error);
        }

        void OnClickLogCompleted(object sender, object e)
        {
            OnAdClick(currentAd);
        }

        public IAsyncOperation<InterstitialAdInfo2> LoadAdAsync(ApplicationViewOrientation orientation)
        {
            return LoadAdTaskAsync(orientation).AsAsyncOperation();
        }

        /// <summary>
        /// Loads an ad, fetches its image and caches both without showing anything. It returns null
        /// when the manager gives no ad or no image bytes, and throws if the client is not
        /// initialized.
        /// </summary>
        private async Task<InterstitialAdInfo2> LoadAdTaskAsync(ApplicationViewOrientation orientation)
        {
            SetWPScreenInformation();
            if (!TelvoVanClient.IsInitialized)
            {
                throw new Exception(NotInitializedString);
            }
            // Screen information is set up before this request so it can be sent along with it.
            var result = await networkManager.LoadNewAdAsync(TelvoVanClient.AppKey, AdUnitId, orientation, IsTest);
            if (result == null)
            {
                return null;
            }

            var imageBytesResult = await networkManager.LoadAdImageAsync(result);
            var imageBytes = imageBytesResult as byte[];
            // An ad whose image did not load is not cached.
            if (imageBytes == null)
            {
                return null;
            }

            var image = BitmapImageHelper.CreateBitmapImage(imageBytes);
            InterstitialAdCache.Cache(result, image);
            OnAdLoaded(result);

            return result;
        }
        public IAsyncOperation<InterstitialAdInfo2> LoadAdAsync()
        {
            return LoadAdTaskAsync().AsAsyncOperation();
        }
        private async Task<InterstitialAdInfo2> LoadAdTaskAsync()
        {
            // Uses the orientation of the current view at the time of the call.
            return await LoadAdAsync(GetOrientation());
        }
        /// <summary>
        ///  Checks the availability of the ad
        /// </summary>
        /// <param name="orientation">Your app orientation</param>
        public void LoadAd(ApplicationViewOrientation orientation)
        {
            SetWPScreenInformation();
            // Returns at once; the outcome arrives through the AdLoaded, AdLoadingError or NoAd
            // events.
            networkManager.LoadNewAd(TelvoVanClient.AppKey, AdUnitId, orientation, IsTest);
        }

        public void LoadAd()
        {
            LoadAd(GetOrientation());
        }

        private void LogImpression(string appKey)
        {
            networkManager.LogAdImpression(appKey, currentAd, AdUnitId, GetOrientation(), IsTest);
        }

        public IAsyncOperation<InterstitialAdInfo2> ShowAdAsync(ApplicationViewOrientation orientation)
        {
            return ShowAdTaskAsync(orientation).AsAsyncOperation();
        }

        /// <summary>
        /// Returns null without doing anything while another interstitial is showing. A cached ad
        /// opens with its decoded image; otherwise a new ad is requested and shown from its URL. On
        /// a network failure it reports an error, clears the flag and returns null.
        /// </summary>
        private async Task<InterstitialAdInfo2> ShowAdTaskAsync(ApplicationViewOrientation orientation)
        {
            SetWPScreenInformation();
            if (!TelvoVanClient.IsInitialized)
            {
                throw new Exception(NotInitializedString);
            }
            if (TelvoVanClient.IsInterstitialShowing)
            {
                return null;
            }

            // The flag is set before any await so that a second call arriving meanwhile sees it
            // and returns.
            TelvoVanClient.IsInterstitialShowing = true;
            if (InterstitialAdCache.IsAdAvailable())
            {
                var cachedAd = InterstitialAdCache.GetAd();
                currentAd = cachedAd.AdInfo;
                cachedBitmapImage = cachedAd.Image;
                ShowPopup(true);
            }
            else
            {
                currentAd = await networkManager.LoadNewAdAsync(TelvoVanClient.AppKey, AdUnitId, orientation, IsTest);
                if (currentAd == null)
                {
                    OnAdLoadingError(new Exception("Network error"));
                    TelvoVanClient.IsInterstitialShowing = false;
                }
                else
                {
                    // The ad is shown here, so needToShow is cleared and a later AdLoaded event from
                    // the network manager only caches its ad.
                    needToShow = false;
                    ShowPopup(false);
                }
            }

            return currentAd;
        }

        public IAsyncOperation<InterstitialAdInfo2> ShowAdAsync()
        {
            return ShowAdTaskAsync().AsAsyncOperation();
        }

        private async Task<InterstitialAdInfo2> ShowAdTaskAsync()
        {
            return await ShowAdAsync(GetOrientation());
        }

        /// <summary>
        /// Immediately shows the ad. Uses the available cached ad or load a new ad. 
        /// </summary>
        /// <param name="orientation">Your app orientation</param>
        public void ShowAd(ApplicationViewOrientation orientation)
        {
            SetWPScreenInformation();
            if (!TelvoVanClient.IsInitialized)
            {
                throw new Exception(NotInitializedString);
            }
            if (TelvoVanClient.IsInterstitialShowing)
            {
                return;
            }

            TelvoVanClient.IsInterstitialShowing = true;
            if (InterstitialAdCache.IsAdAvailable())
            {
                var cachedAd = InterstitialAdCache.GetAd();
                currentAd = cachedAd.AdInfo;
                cachedBitmapImage = cachedAd.Image;
                ShowPopup(true);
            }
            else
            {
                needToShow = true;
                LoadAd(orientation);
            }
        }

        public void ShowAd()
        {
            ShowAd(GetOrientation());
        }

        /// <summary>
        /// The tap-delay timer starts before the popup opens and the logging timer after it, so
        /// both measure from the moment of showing. The back-button handler attached here is
        /// removed in ClosePopup.
        /// </summary>
        private void ShowPopup(bool bitmapAvailable)
        {
            delayTimer.Start();

            HardwareButtons.BackPressed += HardwareButtons_BackPressed;

            ConfigurePopup(bitmapAvailable);

            popup.IsOpen = true;

            loggingTimer.Start();
        }

        private ApplicationViewOrientation GetOrientation()
        {
            return ApplicationView.GetForCurrentView().Orientation;
        }

        private void ConfigurePopup(bool bitmapAvailable)
        {
            // Without an ad or an image URL the popup keeps its previous child, which may be none.
            if (currentAd == null || string.IsNullOrEmpty(currentAd.ImageURL))
            {
                return;
            }

            // A cached bitmap avoids downloading again; otherwise the control is given the image
            // URL.
            var control = bitmapAvailable ? new InterstitialUserControl(cachedBitmapImage) : new InterstitialUserControl(currentAd.ImageURL);
            control.CloseTapped += InterstitialUserControl_CloseTapped;
            control.AdTapped += InterstitialUserControl_AdTapped;

            popup.Child = control;
        }

        /// <summary>
        /// Ignores taps during the first second and taps on ads without a target URL. Otherwise it
        /// launches the click-log URI, reports the click through OnAdClick, and then closes the
        /// popup even if launching threw.
        /// </summary>
        async void InterstitialUserControl_AdTapped(object sender, TappedRoutedEventArgs e)
        {
            if (delayTimer.IsEnabled)
            {
                return;
            }

            if (currentAd == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(currentAd.Url))
            {
                return;
            }

            try
            {
                var uri = networkManager.GetClickLogRequestUri(TelvoVanClient.AppKey, AdUnitId, currentAd.SizedAdId, GetOrientation().ToString(), IsTest);
                await Windows.System.Launcher.LaunchUriAsync(uri);
                OnClickLogCompleted(this, null);
            }
            catch { }

            ClosePopup();
        }

        void InterstitialUserControl_CloseTapped(object sender, TappedRoutedEventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// Runs on the stored dispatcher so the popup, back-button handler and flag change happen
        /// on the UI thread. OnClosed is called even if those steps throw.
        /// </summary>
        private async void ClosePopup()
        {
            await dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                try
                {
                    HardwareButtons.BackPressed -= HardwareButtons_BackPressed;
                    popup.IsOpen = false;
                    TelvoVanClient.IsInterstitialShowing = false;
                }
                catch { }

                OnClosed(currentAd);
            });
        }

        void InterstitialAd_OrientationChanged(DisplayInformation sender, object args)
        {
            // Rebuilds the control from the image URL, so after a rotation the image is loaded
            // again rather than taken from the cached bitmap.
            ConfigurePopup(false);
        }

        /// <summary>
        /// Screen size and density are computed once and kept on the manager; later calls return
        /// early.
        /// </summary>
        private void SetWPScreenInformation()
        {
            if (networkManager == null)
            {
                return;
            }
            if (networkManager.ScreenInformation != null)
            {
                return;
            }

            var bounds = Window.Current.Bounds;
            // Window bounds are in view pixels; this scale lets ScreenHelper convert them to
            // physical pixels.
            var resolutionScale = DisplayInformation.GetForCurrentView().RawPixelsPerViewPixel;
            var screenInformation = new ScreenInformation2
            {
                Diagonal = ScreenHelper.GetDiagonal(bounds, resolutionScale),
                DPI = ScreenHelper.GetDPI(bounds, resolutionScale),
                Width = ScreenHelper.GetWidth(bounds, resolutionScale),
                Height = ScreenHelper.GetHeight(bounds, resolutionScale),
                ResolutionScale = (int)DisplayInformation.GetForCurrentView().ResolutionScale,
            };
            networkManager.ScreenInformation = screenInformation;
        }
    }
}
