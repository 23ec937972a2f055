/*
 * Shows rotating text or image ads in a templated XAML control and reports installations,
 * impressions and clicks through NetworkManager. Loading starts when the control is Loaded:
 * settings and installation info are read, a refresh timer is started, and the first ad comes
 * either from AdCache or from the network, whose events lead into ShowAd. ShowAd snapshots the old
 * content and swaps the ad data. It then fills the text lines, or waits for image bytes, before
 * raising AdLoaded and running a slide transition. An impression is logged three seconds later
 * only if the visibility checks pass, and ShowAd does nothing until OnApplyTemplate has found the
 * template parts.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Input;
using Windows.ApplicationModel;
using TelvoVan.Universal.WinPhone.WinRT.Core;
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Windows.Foundation.Metadata;
using TelvoVan.Universal.Controls.WinPhone.XAML.Tracking;
using TelvoVan.Controls.Shared.XAML.Helpers;
using Windows.UI.Popups;
using Windows.Graphics.Display;
using Windows.UI.ViewManagement;
using Windows.Devices.Enumeration.Pnp;
using Windows.System.Profile;
using Windows.Storage.Streams;

namespace TelvoVan.Universal.Controls.WinPhone.XAML
{
    /// <summary>
    /// These Windows Runtime metadata attributes declare that instances may be called from any
    /// thread without marshaling and may live in single-threaded or multithreaded apartments.
    /// </summary>
    [MarshalingBehavior(MarshalingType.Agile), ThreadingAttribute(ThreadingModel.Both)]
    public sealed class AdControl : Windows.UI.Xaml.Controls.Control, IAdControlClass
    {
        /// <summary>
        /// Passed to NetworkManager in the constructor and read back from it when the installation
        /// info is built in OnLoaded.
        /// </summary>
        private const string ControlVersion = "9.0.0.5";
        /// <summary>
        /// Platform label that becomes part of the installation info built in OnLoaded.
        /// </summary>
        private const string DevPlatform = "UWPXAML";

        /// <summary>
        /// When true, OnAdLoadingError collapses the control, and RunTransitionAnimation makes it
        /// visible again once a later ad is shown.
        /// </summary>
        internal static readonly DependencyProperty CollapseOnErrorProperty =
            DependencyProperty.Register("CollapseOnError", typeof(bool), typeof(AdControl),
            new PropertyMetadata(false));

        /// <summary>
        /// Passed to SettingsManager.GetSettings in OnLoaded and read only there, so a change takes
        /// effect on the next Loaded.
        /// </summary>
        internal static readonly DependencyProperty ResetConfigProperty =
            DependencyProperty.Register("ResetConfig", typeof(bool), typeof(AdControl),
            new PropertyMetadata(false));

        /// <summary>
        /// AppKey, AdUnitId, AppId and IsTest share one change callback that copies all four
        /// current values into the NetworkManager. Change callbacks do not run for default values,
        /// so NetworkManager receives the values only after one of the four has been set.
        /// </summary>
        internal static readonly DependencyProperty AppKeyProperty =
            DependencyProperty.Register("AppKey", typeof(string), typeof(AdControl),
            new PropertyMetadata("", OnNetworkPropertyChanged));

        internal static readonly DependencyProperty AdUnitIdProperty =
            DependencyProperty.Register("AdUnitId", typeof(string), typeof(AdControl),
            new PropertyMetadata("0", OnNetworkPropertyChanged));

        internal static readonly DependencyProperty AppIdProperty =
            DependencyProperty.Register("AppId", typeof(string), typeof(AdControl),
            new PropertyMetadata("0", OnNetworkPropertyChanged));

        /// <summary>
        /// IsTest also turns on the coloured markers in the designer and is passed to the
        /// obstruction detector. It also makes the logging tick show a setup dialog when the ad is
        /// found hidden.
        /// </summary>
        internal static readonly DependencyProperty IsTestProperty =
            DependencyProperty.Register("IsTest", typeof(bool), typeof(AdControl),
            new PropertyMetadata(false, OnNetworkPropertyChanged));

        /// <summary>
        /// Seconds between ad loads, 60 by default. OnRefreshIntervalChanged raises any value below
        /// 20 to 20.
        /// </summary>
        internal static readonly DependencyProperty RefreshIntervalProperty =
            DependencyProperty.Register("RefreshInterval", typeof(int), typeof(AdControl),
            new PropertyMetadata(60, OnRefreshIntervalChanged));

        /// <summary>
        /// Notifies about the covered state of the control
        /// </summary>
        public event EventHandler<AdCoveredEventArgs> AdCovered;

        /// <summary>
        /// Notifies when there is no ad
        /// </summary>
        public event EventHandler<NoAdEventArgs2> NoAd;

        /// <summary>
        /// Notifies when an ad loaded
        /// </summary>
        public event EventHandler<AdLoadedEventArgs2> AdLoaded;

        /// <summary>
        /// Notifies when an error occured during the loading
        /// </summary>
        public event EventHandler<AdLoadingErrorEventArgs2> AdLoadingError;

        /// <summary>
        /// Notifies when an ad got clicked
        /// </summary>
        public event EventHandler<AdClickEventArgs2> AdClick;

        #region Public properties
        public bool CollapseOnError
        {
            get { return (bool)GetValue(CollapseOnErrorProperty); }
            set { SetValue(CollapseOnErrorProperty, value); }
        }

        public bool ResetConfig
        {
            get { return (bool)GetValue(ResetConfigProperty); }
            set { SetValue(ResetConfigProperty, value); }
        }

        public string AppKey
        {
            get { return (string)GetValue(AppKeyProperty); }
            set { SetValue(AppKeyProperty, value); }
        }

        public string AdUnitId
        {
            get { return (string)GetValue(AdUnitIdProperty); }
            set { SetValue(AdUnitIdProperty, value); }
        }

        public string AppId
        {
            get { return (string)GetValue(AppIdProperty); }
            set { SetValue(AppIdProperty, value); }
        }

        public bool IsTest
        {
            get { return (bool)GetValue(IsTestProperty); }
            set { SetValue(IsTestProperty, value); }
        }

        public int RefreshInterval
        {
            get { return (int)GetValue(RefreshIntervalProperty); }
            set { SetValue(RefreshIntervalProperty, value); }
        }
        #endregion

        #region Private fields
        /// <summary>
        /// True while the ad being shown came from AdCache. LogAdImpression reads the flag so that
        /// no impression check starts for cached ads, then clears it. OnNetworkManagerAdLoaded
        /// clears it before showing a network ad.
        /// </summary>
        private bool CachedAdUsed;

        /// <summary>
        /// Persisted settings, loaded in OnLoaded and saved after installation logging, click
        /// logging and store clicks. The methods that use it assume OnLoaded has already run.
        /// </summary>
        private ControlSettings3 controlSettings;
        private readonly NetworkManager networkManager;
        private readonly ActionManager actionManager;

        private InstallationInfo3 installationInfo;
        /// <summary>
        /// currentAdInfo is the ad that clicks act on. nextAdInfo holds the Url and
        /// MarketplaceAppId of a newly shown ad while the previous ad's click targets stay active;
        /// ShowAd and OnAnimationClickTimerTick show how.
        /// </summary>
        private TextAdInfo currentAdInfo;
        private TextAdInfo nextAdInfo;

        /// <summary>
        /// loadingTimer drives refreshes. loggingTimer delays the impression check by three
        /// seconds. animationClickTimer ends the two second window in which clicks still go to the
        /// previous ad.
        /// </summary>
        private DispatcherTimer loadingTimer;
        private DispatcherTimer loggingTimer;
        private DispatcherTimer animationClickTimer;
        #endregion

        #region UI Elements
        private Border textAdFrame;
        private Panel mainAdPanel;
        private TextBlock line1;
        private TextBlock line2;
        private TextBlock line3;
        private TextBlock line4;
        private Image telvoVanLogo;
        private Image imageAd;
        /// <summary>
        /// Four template borders that the obstruction check uses as sample points. The fourth is
        /// also the logo click target.
        /// </summary>
        private Border visibilityCheckMarker1;
        private Border visibilityCheckMarker2;
        private Border visibilityCheckMarker3;
        private Border visibilityCheckMarker4;
        private TextBlock visibilityCheckWarningText;
        private Grid dynamicGrid;

        /// <summary>
        /// mirrorAd is filled with mirrorImageBrush, a bitmap snapshot of the outgoing ad that
        /// slides away while the new ad slides in.
        /// </summary>
        private Windows.UI.Xaml.Shapes.Rectangle mirrorAd;
        private ImageBrush mirrorImageBrush;
        #endregion

        /// <summary>
        /// The network and action managers and their event handlers are set up only here, once for
        /// the control's lifetime. Loaded and Unloaded may each run many times.
        /// </summary>
        public AdControl()
        {
            // Makes the framework use the default style, and with it the template, registered for
            // the AdControl type.
            DefaultStyleKey = typeof(AdControl);

            networkManager = new NetworkManager(ControlVersion);
            networkManager.AdLoaded += OnNetworkManagerAdLoaded;
            networkManager.AdLoadingError += OnNetworkManagerAdLoadingError;
            networkManager.NoAd += OnNetworkManagerNoAd;
            networkManager.ImageLoaded += OnNetworkManagerImageLoaded;
            networkManager.InstallationLogCompleted += OnInstallationLogCompleted;
            networkManager.ClickLogCompleted += OnClickLogCompleted;
            actionManager = new ActionManager();

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Works as a one-shot because the timer stops itself on its first tick. Two seconds after
        /// a transition starts, the parked click targets in nextAdInfo are copied onto
        /// currentAdInfo, so clicks now lead to the ad on screen. Nothing changes when nextAdInfo
        /// is null.
        /// </summary>
        private void OnAnimationClickTimerTick(object sender, object e)
        {
            animationClickTimer.Stop();
            if (nextAdInfo == null)
            {
                return;
            }
            currentAdInfo.Url = nextAdInfo.Url;
            currentAdInfo.MarketplaceAppId = nextAdInfo.MarketplaceAppId;
        }

        /// <summary>
        /// In design mode only the timers are created. installationInfo stays null there, so
        /// LoadNewAd returns without loading anything.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!Windows.ApplicationModel.DesignMode.DesignModeEnabled)
            {
                controlSettings = SettingsManager.GetSettings("8.1.0.0", ResetConfig);

                // The id is stored on networkManager first because the next call reads it back
                // from networkManager.InstallationId.
                networkManager.InstallationId = controlSettings.InstallationId.ToString("N");
                installationInfo = SettingsManager.GetInstallationInfo(this.AppId,
                    this.AdUnitId, networkManager.InstallationId, DevPlatform,
                    networkManager.ControlVersion);

                networkManager.InstallationInfo = installationInfo;

                // The installation is reported only once. The settings flag stays null until
                // OnInstallationLogCompleted sets it and saves it. Reporting is also skipped
                // unless tracking is Idle.
                if (controlSettings.IsInstallationReported == null &&
                    TrackingManager.State == TrackingState.Idle)
                {
                    // Report installation
                    networkManager.ReportInstallation();
                }
            }

            // A fresh timer is built on every Loaded. With a still-valid cached ad, the first tick
            // comes after the seconds AdCache.ValidInSeconds returns; otherwise it comes after the
            // full RefreshInterval. LoadNewAd sets the interval back to RefreshInterval when it
            // goes to the network.
            loadingTimer = new DispatcherTimer();
            loadingTimer.Tick += OnLoadingTimerTick;
            // if there is cached ad just use it
            if (AdCache.IsAdAvailable(RefreshInterval, (InternalAdSize)adSize))
            {
                loadingTimer.Interval = TimeSpan.FromSeconds(AdCache.ValidInSeconds(RefreshInterval));
            }
            else
            {
                loadingTimer.Interval = TimeSpan.FromSeconds(RefreshInterval);
            }
            loadingTimer.Start();

            // Created but not started here; LogAdImpression starts it after a network ad is shown.
            loggingTimer = new DispatcherTimer();
            loggingTimer.Interval = new TimeSpan(0, 0, 3);
            loggingTimer.Tick += OnLoggingTimerTick;

            // initial loading of an ad
            LoadNewAd();
        }

        /// <summary>
        /// Only stops the timers, and the next Loaded builds new ones. The handlers on
        /// networkManager stay attached.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (loadingTimer != null && loadingTimer.IsEnabled)
            {
                loadingTimer.Stop();
            }

            if (loggingTimer != null && loggingTimer.IsEnabled)
            {
                loggingTimer.Stop();
            }
        }

        /// <summary>
        /// Reads the driver version property of the device GetHalDevice returns and keeps its first
        /// two dot-separated parts, so "10.0.14393.0" becomes "10.0". It returns null when no
        /// device or property is found, so OsVersion may end up null.
        /// </summary>
        private static async Task<string> GetWindowsVersionAsync()
        {
            PnpObject device = await GetHalDevice(DeviceDriverVersionKey);

            if (device != null && device.Properties.ContainsKey(DeviceDriverVersionKey))
            {
                var versionString = device.Properties[DeviceDriverVersionKey].ToString();
                var versionNumbers = versionString.Split('.');
                return String.Join(".", versionNumbers.Take(2).ToArray());
            }
            else
            {
                return null;
            }
        }

        const string DeviceDriverVersionKey = "{A8B865DD-2E3D-4094-AD97-E593A70C75D6},3";
        const string RootQuery = "System.Devices.ContainerId:=\"{00000000-0000-0000-FFFF-FFFFFFFFFFFF}\"";
        const string RootContainer = "{00000000-0000-0000-FFFF-FFFFFFFFFFFF}";
        const string HalDeviceClass = "4d36e966-e325-11ce-bfc1-08002be10318";
        const string DeviceClassKey = "{A45C254E-DF1C-4EFD-8020-67D146A850E0},10";

        /// <summary>
        /// Queries the Plug and Play devices that match RootQuery, asking for the given properties
        /// plus DeviceClassKey. For each device, the last entry of its property map is compared as
        /// text with HalDeviceClass, and the first match is returned. No match gives null, and any
        /// exception from the query is also turned into null.
        /// </summary>
        private static async Task<PnpObject> GetHalDevice(params string[] properties)
        {
            try
            {
                var props = properties.Concat(new[]{DeviceClassKey});
                var roots = await PnpObject.FindAllAsync(PnpObjectType.Device, props, RootQuery);
                var halDriver = (from rootDevice
                                 in roots
                                 where rootDevice.Properties != null && rootDevice.Properties.Any()
                                 let lastProperty = rootDevice.Properties.Last()
                                 where lastProperty.Value != null
                                 where lastProperty.Value.ToString().Equals(HalDeviceClass)
                                 select rootDevice).FirstOrDefault();

                return halDriver;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// This method is async void, so the framework does not wait for it. The template parts are
        /// looked up only after the OS version await completes. GetUIElements must run before the
        /// later calls because they use the fields it fills.
        /// </summary>
        protected override async void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (networkManager != null)
            {
                networkManager.OsVersion = await GetWindowsVersionAsync();
            }

            GetUIElements();

            BlackenAdBackground();

            HookUpToUIElements();

            ManageMarkerVisibility();

            if (!Windows.ApplicationModel.DesignMode.DesignModeEnabled)
            {
                // Logo and screen information are skipped in the designer. The logo is awaited
                // before the screen metrics are read.
                await SetLogoImage();

                SetWPScreenInformation();
            }

            SetInDesignerTexts();

            // ChangeSize is called directly because the AdSize setter calls it only when the value
            // changes. It applies the width, height, clip, logo size and visual state, then calls
            // ResetAd.
            ChangeSize(this.AdSize);

            // This timer is created only here, after the awaits above. Ads shown before
            // OnApplyTemplate has run are skipped by ShowAd's textAdFrame null check, and an ad
            // shown during those awaits runs its transition without the timer.
            animationClickTimer = new DispatcherTimer();
            animationClickTimer.Interval = TimeSpan.FromSeconds(2);
            animationClickTimer.Tick += OnAnimationClickTimerTick;
        }

        /// <summary>
        /// When the helper returns null, the template's own logo source stays in place.
        /// </summary>
        private async Task SetLogoImage()
        {
            var bitmap = await LogoImageHelper.GetImage();
            if (bitmap != null)
            {
                telvoVanLogo.Source = bitmap;
            }
        }

        /// <summary>
        /// Window bounds and the raw pixel ratio go to ScreenHelper for each metric.
        /// ResolutionScale enum values are percentages, so the cast gives numbers such as 100 or
        /// 140. The result is stored on networkManager for later requests.
        /// </summary>
        private void SetWPScreenInformation()
        {
            var bounds = Windows.UI.Xaml.Window.Current.Bounds;
            var rawPixelsPerViewPixel = DisplayInformation.GetForCurrentView().RawPixelsPerViewPixel;

            ScreenInformation2 screenInfo = new ScreenInformation2
            {
                Diagonal = ScreenHelper.GetDiagonal(bounds, rawPixelsPerViewPixel),
                DPI = ScreenHelper.GetDPI(bounds, rawPixelsPerViewPixel),
                Width = ScreenHelper.GetWidth(bounds, rawPixelsPerViewPixel),
                Height = ScreenHelper.GetHeight(bounds, rawPixelsPerViewPixel),
                ResolutionScale = (int)DisplayInformation.GetForCurrentView().ResolutionScale
            };
            networkManager.screenInformation = screenInfo;
        }

        /// <summary>
        /// Expects the template to contain a Storyboard named TextAdAnimation; the cast fails if
        /// that part has another type.
        /// </summary>
        private void ShowTextAnimation()
        {
            Storyboard textAdAnimation = (Storyboard)GetTemplateChild("TextAdAnimation");
            textAdAnimation.Begin();
        }

        /// <summary>
        /// The main panel and markers 1 to 3 are ad click targets, while marker 4 opens the logo
        /// web page instead. The pointer handlers have empty bodies. The fields are used without
        /// null checks, so the template has to supply all five parts.
        /// </summary>
        private void HookUpToUIElements()
        {
            mainAdPanel.Tapped += OnClickTargetTapped;
            mainAdPanel.PointerEntered += clickTarget_PointerEntered;
            mainAdPanel.PointerExited += clickTarget_PointerExited;

            visibilityCheckMarker1.Tapped += OnClickTargetTapped;
            visibilityCheckMarker1.PointerEntered += clickTarget_PointerEntered;
            visibilityCheckMarker1.PointerExited += clickTarget_PointerExited;

            visibilityCheckMarker2.Tapped += OnClickTargetTapped;
            visibilityCheckMarker2.PointerEntered += clickTarget_PointerEntered;
            visibilityCheckMarker2.PointerExited += clickTarget_PointerExited;

            visibilityCheckMarker3.Tapped += OnClickTargetTapped;
            visibilityCheckMarker3.PointerEntered += clickTarget_PointerEntered;
            visibilityCheckMarker3.PointerExited += clickTarget_PointerExited;

            visibilityCheckMarker4.Tapped += OnTelvoVanLogoTapped;
            visibilityCheckMarker4.PointerEntered += clickTarget_PointerEntered;
            visibilityCheckMarker4.PointerExited += clickTarget_PointerExited;
        }

        /// <summary>
        /// Part names have to match the control template. A missing or differently typed part
        /// leaves its field null because of the as casts.
        /// </summary>
        private void GetUIElements()
        {
            mainAdPanel = GetTemplateChild("MainAdPanel") as Panel;
            line1 = GetTemplateChild("Line1") as TextBlock;
            line2 = GetTemplateChild("Line2") as TextBlock;
            line3 = GetTemplateChild("Line3") as TextBlock;
            line4 = GetTemplateChild("Line4") as TextBlock;
            visibilityCheckMarker1 = GetTemplateChild("VisibilityCheckMarker1") as Border;
            visibilityCheckMarker2 = GetTemplateChild("VisibilityCheckMarker2") as Border;
            visibilityCheckMarker3 = GetTemplateChild("VisibilityCheckMarker3") as Border;
            visibilityCheckMarker4 = GetTemplateChild("VisibilityCheckMarker4") as Border;
            visibilityCheckWarningText = GetTemplateChild("VisibilityCheckWarningText") as TextBlock;
            mirrorAd = GetTemplateChild("MirrorAd") as Windows.UI.Xaml.Shapes.Rectangle;
            dynamicGrid = GetTemplateChild("DynamicGrid") as Grid;
            textAdFrame = GetTemplateChild("TextAd") as Border;
            telvoVanLogo = GetTemplateChild("TelvoVanLogo") as Image;
            imageAd = GetTemplateChild("ImageAd") as Image;
        }

        /// <summary>
        /// Runs only in the designer, where the text frame gets a black background; at runtime
        /// DisplayTextAd sets the background instead.
        /// </summary>
        private void BlackenAdBackground() {
            if (!DesignMode.DesignModeEnabled){
                return;
            }
            if (textAdFrame != null) {
                textAdFrame.Background = new SolidColorBrush(Windows.UI.Colors.Black);
            }
            return;
        }

        /// <summary>
        /// Slides dynamicGrid, which holds the new ad, from one control height above down into
        /// place over two seconds with a back-ease. With Height 80, TranslateY goes from -80 to 0.
        /// The target path needs a CompositeTransform as the grid's RenderTransform. Any exception
        /// while building or starting the storyboard is ignored, and the ad then appears without
        /// motion.
        /// </summary>
        private void RunShowAnimation()
        {
            try
            {
                var start = new EasingDoubleKeyFrame
                {
                    KeyTime = Windows.UI.Xaml.Media.Animation.KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)),
                    Value = -Height
                };

                var end = new EasingDoubleKeyFrame
                {
                    KeyTime = Windows.UI.Xaml.Media.Animation.KeyTime.FromTimeSpan(TimeSpan.FromSeconds(2)),
                    Value = 0,
                    EasingFunction = new Windows.UI.Xaml.Media.Animation.BackEase { EasingMode = Windows.UI.Xaml.Media.Animation.EasingMode.EaseInOut }
                };

                var transitionFrames = new Windows.UI.Xaml.Media.Animation.DoubleAnimationUsingKeyFrames();
                transitionFrames.KeyFrames.Add(start);
                transitionFrames.KeyFrames.Add(end);

                var showStoryboard = new Windows.UI.Xaml.Media.Animation.Storyboard();
                Windows.UI.Xaml.Media.Animation.Storyboard.SetTarget(showStoryboard, dynamicGrid);
                Windows.UI.Xaml.Media.Animation.Storyboard.SetTargetProperty(showStoryboard, "(UIElement.RenderTransform).(CompositeTransform.TranslateY)");
                showStoryboard.Children.Add(transitionFrames);
                showStoryboard.Completed += ShowStoryboardCompleted;
                showStoryboard.Begin();

            }
            catch
            {

            }
        }

        /// <summary>
        /// Stopping the storyboard releases the animated TranslateY so it no longer holds the
        /// animation's value. The text frame border is drawn at thickness 1 once the slide-in has
        /// finished.
        /// </summary>
        private void ShowStoryboardCompleted(object sender, object e)
        {
            Windows.UI.Xaml.Media.Animation.Storyboard sb = sender as Windows.UI.Xaml.Media.Animation.Storyboard;
            if (sb != null)
            {
                sb.Stop();
            }

            if (textAdFrame != null)
            {
                textAdFrame.BorderThickness = new Thickness(1);
            }
        }

        /// <summary>
        /// Counterpart to RunShowAnimation. The snapshot of the old ad moves from 0 down to one
        /// control height, for example 0 to 80, with the same two second back-ease, so both layers
        /// move together. No Completed handler is attached.
        /// </summary>
        private void RunHideAnimation()
        {
            try
            {
                var start = new EasingDoubleKeyFrame
                {
                    KeyTime = Windows.UI.Xaml.Media.Animation.KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)),
                    Value = 0
                };

                var end = new EasingDoubleKeyFrame
                {
                    KeyTime = Windows.UI.Xaml.Media.Animation.KeyTime.FromTimeSpan(TimeSpan.FromSeconds(2)),
                    Value = Height,
                    EasingFunction = new Windows.UI.Xaml.Media.Animation.BackEase { EasingMode = Windows.UI.Xaml.Media.Animation.EasingMode.EaseInOut }
                };

                var transitionFrames = new Windows.UI.Xaml.Media.Animation.DoubleAnimationUsingKeyFrames();
                transitionFrames.KeyFrames.Add(start);
                transitionFrames.KeyFrames.Add(end);

                var hideStoryboard = new Windows.UI.Xaml.Media.Animation.Storyboard();
                Windows.UI.Xaml.Media.Animation.Storyboard.SetTarget(hideStoryboard, mirrorAd);
                Windows.UI.Xaml.Media.Animation.Storyboard.SetTargetProperty(hideStoryboard, "(UIElement.RenderTransform).(CompositeTransform.TranslateY)");
                hideStoryboard.Children.Add(transitionFrames);
                hideStoryboard.Begin();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Renders dynamicGrid to a bitmap as it looks at this moment. A grid with zero width or
        /// height, which has not been laid out yet, gives null, and so does any exception during
        /// rendering.
        /// </summary>
        private async Task<RenderTargetBitmap> GetMirrorImage()
        {
            try
            {
                if (dynamicGrid.ActualHeight > 0 && dynamicGrid.ActualWidth > 0)
                {
                    RenderTargetBitmap image = new RenderTargetBitmap();
                    await image.RenderAsync(dynamicGrid);
                    return image;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Must finish before ShowAd changes the displayed content because it captures whatever
        /// dynamicGrid shows at that moment. mirrorImageBrush ends up null whenever no snapshot
        /// could be taken, and RunTransitionAnimation then skips the slide.
        /// </summary>
        private async Task CreateMirror()
        {
            try
            {
                if (dynamicGrid == null)
                {
                    mirrorImageBrush = null;
                    return;
                }

                var render = await GetMirrorImage();
                if (render != null)
                {
                    mirrorImageBrush = new ImageBrush();
                    mirrorImageBrush.ImageSource = render;
                }
                else
                {
                    mirrorImageBrush = null;
                }
            }
            catch
            {
                mirrorImageBrush = null;
            }
        }

        /// <summary>
        /// Starts the two second click hand-over window, undoes a collapse caused by
        /// CollapseOnError, and runs the slide pair only when a snapshot exists.
        /// animationClickTimer stays null until OnApplyTemplate has finished.
        /// </summary>
        private void RunTransitionAnimation()
        {
            if (animationClickTimer != null)
            {
                animationClickTimer.Start();
            }

            if (Visibility == Windows.UI.Xaml.Visibility.Collapsed)
            {
                Visibility = Windows.UI.Xaml.Visibility.Visible;
            }

            if (mirrorImageBrush != null)
            {
                try
                {
                    if (mirrorImageBrush != null)
                    {
                        mirrorAd.Fill = mirrorImageBrush;

                        RunShowAnimation();
                        RunHideAnimation();
                    }
                }
                catch
                {
                }
            }
        }

        private static void clickTarget_PointerExited(object sender, PointerRoutedEventArgs e)
        {
        }

        private static void clickTarget_PointerEntered(object sender, PointerRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Maps the control's top-left corner into window coordinates and tests whether a rectangle
        /// of the control's size placed there fits inside the window. The same test with width and
        /// height swapped also counts, so a 480×80 ad also passes as 80×480.
        /// </summary>
        private bool IsAdOnScreen()
        {
            Rect rect = TransformToVisual(Window.Current.Content)
                .TransformBounds(new Rect(0, 0, 0, 0));
            Rect adRect = new Rect(rect.X, rect.Y, this.ActualWidth, this.ActualHeight);
            Rect adRectRot = new Rect(rect.X, rect.Y, this.ActualHeight, this.ActualWidth);
            Rect appWindowRect = new Rect(0, 0,
                Window.Current.Bounds.Width,
                Window.Current.Bounds.Height);

            return appWindowRect.IsRectInsideRectApprox(adRect) || appWindowRect.IsRectInsideRectApprox(adRectRot);
        }

        /// <summary>
        /// Reading this property can raise AdCovered, but only when the obstruction detector finds
        /// a cover. The earlier checks return their state without raising the event.
        /// </summary>
        private AdCoveredState Usability
        {
            get
            {
                // The state starts at the "unobstructed" value, and each check below may overwrite
                // it. Later checks win, so the order sets the priority of the reported reason:
                // Resized over Transparent over OffScreen over Covered.
                var state = AdCoveredState.FullyVisible;

                // Used only for the Resized comparison below.
                var adUnitSizeInPixels = AdSizeConverter.Convert((InternalAdSize)this.AdSize);

                if (this.Visibility != Windows.UI.Xaml.Visibility.Visible || !this.IsHitTestVisible)
                {
                    state = AdCoveredState.Covered;
                }

                // Ad must be on visible area of the app
                if (!IsAdOnScreen())
                {
                    state = AdCoveredState.OffScreen;
                }

                // Ad opacity must be over 0.9
                if (this.ActualOpacity <= 0.9)
                {
                    state = AdCoveredState.Transparent;
                }

                // Ad can't be transformed
                if (TelvoVan.Helpers.ObstructionDetector.IsElementScaled(this))
                {
                    // Resized needs both a scale and a mismatch in rounded size. A 480×80 unit
                    // shown at 240×40 counts as Resized. A scale that leaves the rounded size at
                    // 480×80 does not.
                    if (Math.Round(this.ActualHeight) != Math.Round(adUnitSizeInPixels.Height)
                        || Math.Round(this.ActualWidth) != Math.Round(adUnitSizeInPixels.Width))
                    {
                        state = AdCoveredState.Resized;
                    }
                }

                // Any state found so far is returned here, so the obstruction detector runs only
                // for a control that passed every other check.
                if (state != AdCoveredState.FullyVisible)
                {
                    return state;
                }

                FrameworkElement obstructionElement;
                // The four markers are the points tested, and IsTest is handed to the detector.
                // obstructionElement receives the covering element and is passed on in the
                // AdCovered event.
                bool obstructed = TelvoVan.Helpers.ObstructionDetector.IsElementObstructed(
                    this,
                    this.visibilityCheckMarker1,
                    this.visibilityCheckMarker2,
                    this.visibilityCheckMarker3,
                    this.visibilityCheckMarker4,
                    out obstructionElement,
                    this.IsTest);

                if (obstructed)
                {
                    state = AdCoveredState.Covered;
                }

                if (state != AdCoveredState.FullyVisible)
                {
                    var handler = this.AdCovered;
                    if (handler != null)
                    {
                        handler(this, new AdCoveredEventArgs(obstructionElement));
                    }

                }

                return state;
            }
        }

        /// <summary>
        /// All four markers must exist, but the warning text is used without a check. In the
        /// designer with IsTest set, the markers turn green and the warning shows. Otherwise, which
        /// includes every runtime case, markers and warning are transparent and the warning is
        /// collapsed.
        /// </summary>
        private void ManageMarkerVisibility()
        {
            if (this.visibilityCheckMarker1 == null || this.visibilityCheckMarker2 == null ||
                this.visibilityCheckMarker3 == null || this.visibilityCheckMarker4 == null)
            {
                return;
            }

            if (DesignMode.DesignModeEnabled && this.IsTest)
            {
                visibilityCheckMarker1.Background = new SolidColorBrush(
                    Windows.UI.Color.FromArgb(255, 54, 106, 54));
                visibilityCheckMarker2.Background = new SolidColorBrush(
                    Windows.UI.Color.FromArgb(255, 54, 106, 54));
                visibilityCheckMarker3.Background = new SolidColorBrush(
                    Windows.UI.Color.FromArgb(255, 54, 106, 54));
                visibilityCheckMarker4.Background = new SolidColorBrush(
                    Windows.UI.Color.FromArgb(255, 54, 106, 54));

                visibilityCheckWarningText.Visibility = Windows.UI.Xaml.Visibility.Visible;
                visibilityCheckWarningText.Foreground = new SolidColorBrush(Windows.UI.Colors.White);
            }
            else
            {
                visibilityCheckMarker1.Background = new SolidColorBrush(
                    Windows.UI.Colors.Transparent);
                visibilityCheckMarker2.Background = new SolidColorBrush(
                    Windows.UI.Colors.Transparent);
                visibilityCheckMarker3.Background = new SolidColorBrush(
                    Windows.UI.Colors.Transparent);
                visibilityCheckMarker4.Background = new SolidColorBrush(
                    Windows.UI.Colors.Transparent);

                visibilityCheckWarningText.Foreground = new SolidColorBrush(
                    Windows.UI.Colors.Transparent);
                visibilityCheckWarningText.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
            }
        }

        private double ActualOpacity
        {
            get
            {
                // The product of this control's opacity and every ancestor's, because a faded
                // parent fades the ad too. Example: 1.0 × 0.8 × 1.0 = 0.8, which is at most 0.9,
                // so the ad counts as Transparent.
                var result = this.Opacity;
                var tempParent = VisualTreeHelper.GetParent(this);
                while (tempParent != null)
                {
                    if (tempParent is FrameworkElement)
                    {
                        result *= (tempParent as FrameworkElement).Opacity;
                    }

                    tempParent = VisualTreeHelper.GetParent(tempParent);
                }

                return result;
            }
        }

        /// <summary>
        /// Backing field for the private AdSize property. It keeps the enum's default value unless
        /// the setter is used, and the cache and sizing calls read it directly.
        /// </summary>
        private AdSize adSize;
        /// <summary>
        /// Setting a different value resizes the control and reloads through ChangeSize; setting
        /// the same value does nothing.
        /// </summary>
        private AdSize AdSize
        {
            get
            {
                return this.adSize;
            }
            set
            {
                if (this.adSize != value)
                {
                    this.adSize = value;
                    ChangeSize(value);
                }
            }
        }

        /// <summary>
        /// Converts the size to pixels, fixes Width and Height to those values and clips to that
        /// rectangle so nothing draws outside it. The visual state name is the enum value's text,
        /// so the template needs a state with that name. Failures anywhere are ignored, which can
        /// leave the control partly resized.
        /// </summary>
        private void ChangeSize(AdSize newAdSize)
        {
            try
            {
                var size = AdSizeConverter.Convert((InternalAdSize)newAdSize);
                this.Width = size.Width;
                this.Height = size.Height;
                this.Clip = new Windows.UI.Xaml.Media.RectangleGeometry() { Rect = new Rect(0, 0, size.Width, size.Height) };
                this.UpdateLayout();

                var logoSize = AdSizeConverter.LogoConvert((InternalAdSize)newAdSize);
                if (this.telvoVanLogo != null)
                {
                    this.telvoVanLogo.Width = logoSize.Width;
                    this.telvoVanLogo.Height = logoSize.Height;
                }

                Windows.UI.Xaml.VisualStateManager.GoToState(this, newAdSize.ToString(), false);

                // Called last, so a new ad is requested only after the size is applied. It does
                // nothing while the loading timer is stopped.
                ResetAd();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Copies all four values, not only the one that changed, so networkManager always holds
        /// the current set.
        /// </summary>
        private static void OnNetworkPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var adControl = d as AdControl;
            if (adControl == null)
            {
                return;
            }

            adControl.networkManager.IsTest = adControl.IsTest;
            adControl.networkManager.AppKey = adControl.AppKey;
            adControl.networkManager.AdUnitId = adControl.AdUnitId;
            adControl.networkManager.AppId = adControl.AppId;
        }

        /// <summary>
        /// Values below 20 are never stored. The property is set again to 20, which re-enters this
        /// callback with 20 and updates the timer from there. Setting 5 therefore leads to a second
        /// call with 20 and a 20 second interval.
        /// </summary>
        private static void OnRefreshIntervalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var adControl = d as AdControl;
            var newValue = (int)e.NewValue;

            if (newValue < 20)
            {
                newValue = 20;
                if (adControl != null)
                {
                    adControl.RefreshInterval = newValue;
                    return;
                }
            }

            if (adControl == null)
            {
                return;
            }

            if (adControl.loadingTimer != null)
            {
                adControl.loadingTimer.Interval = TimeSpan.FromSeconds(newValue);
            }
        }

        /// <summary>
        /// Each refresh tick loads a new ad. The timer keeps running, so ticks repeat every
        /// interval.
        /// </summary>
        private void OnLoadingTimerTick(object sender, object e)
        {
            LoadNewAd();
        }

        /// <summary>
        /// Does nothing when the timer is missing or stopped, as before Loaded or after Unloaded.
        /// Otherwise stop followed by start resets the countdown so the next tick is a full
        /// interval away, and an ad is loaded right now.
        /// </summary>
        private void ResetAd()
        {
            if (loadingTimer == null || !loadingTimer.IsEnabled)
            {
                return;
            }

            loadingTimer.Stop();
            loadingTimer.Start();
            LoadNewAd();
        }

        /// <summary>
        /// The steps run in this order: skip in the designer or before OnLoaded, record the
        /// orientation, report a pending store click, then show a still-valid cached ad or ask
        /// networkManager for a new one. Network results arrive later through
        /// OnNetworkManagerAdLoaded, OnNetworkManagerNoAd or OnNetworkManagerAdLoadingError.
        /// </summary>
        private void LoadNewAd()
        {
            if (DesignMode.DesignModeEnabled)
            {
                return;
            }

            if (installationInfo == null)
            {
                return;
            }

            // Updates the shared installationInfo that networkManager already holds, so the
            // request carries the current orientation.
            installationInfo.ViewMode = ApplicationView.GetForCurrentView().Orientation.ToString();

            // A click saved before the store was opened is reported on the next load.
            // OnClickLogCompleted clears the id afterwards, so it is reported once.
            if (controlSettings.ClickedAdId != null)
            {
                networkManager.LogPreviousClick((int)controlSettings.ClickedAdId,
                    controlSettings.ViewMode, controlSettings.AdSize, currentAdInfo != null ? currentAdInfo.AdType : null);
            }

            // The cached ad is shown only if it differs from the current one, so a refresh within
            // the cache's validity does not reshow the same ad. CachedAdUsed stays true, and
            // LogAdImpression skips the impression check.
            if (AdCache.IsAdAvailable(RefreshInterval, (InternalAdSize)adSize))
            {
                CachedAdUsed = true;

                // Just use the cached ad
                if (currentAdInfo != AdCache.GetAd())
                {
                    ShowAd(AdCache.GetAd());
                }
            }
            else
            {
                // Exit if no loading timer is present
                if (loadingTimer == null)
                {
                    return;
                }

                CachedAdUsed = false;

                // Restores the full refresh interval in case OnLoaded shortened it to a cached
                // ad's remaining time.
                loadingTimer.Interval = TimeSpan.FromSeconds(RefreshInterval);
                networkManager.LoadNewAd();
            }
        }

        /// <summary>
        /// Missing event args or a missing ad are reported as a loading error, which also collapses
        /// the control when CollapseOnError is set.
        /// </summary>
        private void OnNetworkManagerAdLoaded(object sender, AdLoadedEventArgs2 e)
        {
            if (e == null)
            {
                OnAdLoadingError(new Exception("Something unexpected has occured"));
                return;
            }

            var ad = e.NewAd;

            if (ad == null)
            {
                OnAdLoadingError(new Exception("Something unexpected has occured"));
                return;
            }

            // Network ads go into the cache unless CachedAdUsed is set. The flag is then cleared
            // so this ad's impression gets checked.
            if (!CachedAdUsed)
            {
                // Cache the newly downloaded ad
                AdCache.Cache(ad, (InternalAdSize)adSize);
            }

            CachedAdUsed = false;
            ShowAd(ad);
        }

        /// <summary>
        /// This method is async void, so callers do not wait for it. Text ads finish here. Image
        /// ads continue in OnNetworkManagerImageLoaded once networkManager.LoadAdImage delivers the
        /// bytes. Other AdType values become the current ad but are not displayed.
        /// </summary>
        private async void ShowAd(TextAdInfo newAd)
        {
            if (textAdFrame == null)
            {
                return;
            }

            await CreateMirror();

            // While the outgoing ad has a click target, the new ad takes over its Url and
            // MarketplaceAppId, and its own values are parked in nextAdInfo. The animation click
            // timer copies them back two seconds later.
            string url = this.currentAdInfo != null ? this.currentAdInfo.Url : null;
            string marketplaceAppId = this.currentAdInfo != null ? this.currentAdInfo.MarketplaceAppId : null;
            // Suppose the outgoing ad has Url A and the new ad Url B. The new ad object takes Url
            // A, nextAdInfo keeps B, and two seconds later the click timer writes B back. If the
            // outgoing ad has neither value, the new ad is used unchanged.
            if (url != null || marketplaceAppId != null)
            {
                nextAdInfo = new TextAdInfo();
                nextAdInfo.Url = newAd.Url;
                nextAdInfo.MarketplaceAppId = newAd.MarketplaceAppId;

                currentAdInfo = newAd;
                currentAdInfo.Url = url;
                currentAdInfo.MarketplaceAppId = marketplaceAppId;
            }
            else
            {
                currentAdInfo = newAd;
            }

            // A text ad runs these steps in order: fill the lines, set the logo, raise AdLoaded,
            // schedule the impression check, animate.
            switch (this.currentAdInfo.AdType)
            {
                case "Text":
                    DisplayTextAd();
                    SwitchLogo();
                    OnAdLoaded(this.currentAdInfo);
                    LogAdImpression();
                    RunTransitionAnimation();
                    break;

                case "Image":
                    networkManager.LoadAdImage(this.currentAdInfo);
                    break;
            }
        }

        /// <summary>
        /// Forwards to OnAdLoadingError, so CollapseOnError applies to network errors too.
        /// </summary>
        private void OnNetworkManagerAdLoadingError(object sender, AdLoadingErrorEventArgs2 e)
        {
            OnAdLoadingError(e.Error);
        }

        /// <summary>
        /// Only raises NoAd and, unlike an error, never collapses the control.
        /// </summary>
        private void OnNetworkManagerNoAd(object sender, NoAdEventArgs2 e)
        {
            OnNoAd(e.Message);
        }

        /// <summary>
        /// line1 is the only template part checked here; the other lines and frames are used
        /// without their own checks. The text frame replaces the image and gets a black background.
        /// </summary>
        private void DisplayTextAd()
        {
            if (line1 == null || currentAdInfo == null)
            {
                return;
            }

            line1.Text = currentAdInfo.Line1;
            line2.Text = currentAdInfo.Line2;
            line3.Text = currentAdInfo.Line3;
            line4.Text = currentAdInfo.Line4;
            imageAd.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
            textAdFrame.Visibility = Windows.UI.Xaml.Visibility.Visible;
            textAdFrame.Background = new SolidColorBrush(Windows.UI.Colors.Black);
        }

        /// <summary>
        /// Empty image data is ignored. The bytes are copied into an in-memory stream, which is
        /// rewound to position 0 because writing leaves it at the end, and then set as the bitmap
        /// source. Any failure drops the image without raising AdLoaded or an error. After display,
        /// the same steps as for a text ad follow.
        /// </summary>
        private async void OnNetworkManagerImageLoaded(object sender, ImageLoadedEventArgs2 e)
        {
            if (e.ImageData.Length > 0)
            {
                try
                {

                    Windows.UI.Xaml.Media.Imaging.BitmapImage bmp = new Windows.UI.Xaml.Media.Imaging.BitmapImage();
                    var randomAccessStream = new InMemoryRandomAccessStream();
                    using (var writer = new DataWriter(randomAccessStream))
                    {
                        writer.WriteBytes(e.ImageData);
                        await writer.StoreAsync();
                        randomAccessStream.Seek(0);
                        bmp.SetSource(randomAccessStream);
                    }
                    DisplayImageAd(bmp);
                    SwitchLogo();
                    OnAdLoaded(currentAdInfo);
                    LogAdImpression();
                    RunTransitionAnimation();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Inverse of DisplayTextAd: the image is shown and the text frame is collapsed.
        /// </summary>
        private void DisplayImageAd(Windows.UI.Xaml.Media.ImageSource img)
        {
            imageAd.Source = img;
            imageAd.Visibility = Windows.UI.Xaml.Visibility.Visible;
            textAdFrame.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
        }

        /// <summary>
        /// Follows the ShowLogo flag of the current ad, and does nothing when the template has no
        /// logo.
        /// </summary>
        private void SwitchLogo()
        {
            if (telvoVanLogo == null)
            {
                return;
            }
            telvoVanLogo.Visibility = currentAdInfo.ShowLogo ? Windows.UI.Xaml.Visibility.Visible : Windows.UI.Xaml.Visibility.Collapsed;
        }

        /// <summary>
        /// Fills placeholder lines in the designer only, so the layout can be previewed without
        /// loading an ad.
        /// </summary>
        private void SetInDesignerTexts()
        {
            if (!DesignMode.DesignModeEnabled)
            {
                return;
            }

            line1.Text = "TelvoVan for Windows Phone";
            line2.Text = "TelvoVan.example";
            line3.Text = "Promote your apps";
            line4.Text = "FREE";
            textAdFrame.BorderThickness = new Thickness(1);
        }

        /// <summary>
        /// Each raise helper copies the event delegate to a local first, so the null check and the
        /// call use the same value.
        /// </summary>
        private void OnAdLoaded(TextAdInfo newAd)
        {
            var handler = this.AdLoaded;
            if (handler != null)
            {
                handler(this, new AdLoadedEventArgs2(newAd));
            }
        }

        private void OnAdClick(TextAdInfo ad)
        {
            var handler = this.AdClick;
            if (handler != null)
            {
                handler(this, new AdClickEventArgs2(ad));
            }
        }

        /// <summary>
        /// The control is collapsed before handlers run, so handlers already see it collapsed.
        /// </summary>
        private void OnAdLoadingError(Exception error)
        {
            if (CollapseOnError)
            {
                this.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
            }

            var handler = this.AdLoadingError;
            if (handler != null)
            {
                handler(this, new AdLoadingErrorEventArgs2(error));
            }
        }

        private void OnNoAd(string message)
        {
            var handler = this.NoAd;
            if (handler != null)
            {
                handler(this, new NoAdEventArgs2(message));
            }
        }

        /// <summary>
        /// The impression check starts only for ads that did not come from the cache, and never in
        /// the designer. CachedAdUsed is cleared either way, so the next shown ad starts with the
        /// flag off.
        /// </summary>
        private void LogAdImpression()
        {
            if (!CachedAdUsed)
            {
                if (!Windows.ApplicationModel.DesignMode.DesignModeEnabled)
                {
                    loggingTimer.Start();
                }
            }

            CachedAdUsed = false;
        }

        private async void OnLoggingTimerTick(object sender, object e)
        {
            // A deferred impression check that runs on the three second logging timer. The
            // impression is sent and the timer stopped only when no specific covered state was
            // found. FullyVisible is the "nothing found" value here, not a failure.
            var adCoveredState = this.Usability;
            if (adCoveredState == AdCoveredState.FullyVisible)
            {
                // Stopping the timer before sending means each start of the logging timer leads to
                // at most one impression.
                if (loggingTimer != null && loggingTimer.IsEnabled)
                {
                    loggingTimer.Stop();
                    networkManager.LogAdImpression(currentAdInfo);
                }
            }
            else
            {
                // Any state other than FullyVisible is reported as a loading error. Outside test
                // mode the timer keeps running, so the check repeats every three seconds until the
                // ad passes.
                OnAdLoadingError(new Exception("Ad control is hidden by other control or invisible"));

                // Display alert about incorect setup in test mode
                if (IsTest)
                {
                    // In test mode, ad loading and these checks are paused while the dialog
                    // explains the setup problem. MessageDialogClosed restarts both timers.
                    loadingTimer.Stop();
                    loggingTimer.Stop();
                    await DialogHelper.DisplayDialog((InternalCoveredState)adCoveredState, MessageDialogClosed);
                }
            }
        }

        /// <summary>
        /// Restarting the logging timer repeats the check three seconds later, so an ad that is
        /// still hidden brings the dialog back.
        /// </summary>
        private void MessageDialogClosed(IUICommand command)
        {
            loggingTimer.Start();
            loadingTimer.Start();
        }

        /// <summary>
        /// Persisting the flag stops OnLoaded from reporting again on later loads. A failed save is
        /// ignored, and the flag is then set only in memory.
        /// </summary>
        private void OnInstallationLogCompleted(object sender, object e)
        {
            controlSettings.IsInstallationReported = true;
            try
            {
                SettingsManager.SaveSettings(controlSettings);
            }
            catch
            {

            }
        }

        private void OnClickTargetTapped(object sender, TappedRoutedEventArgs e)
        {
            HandleAdClick();
        }

        /// <summary>
        /// AdClick is raised before any navigation, and a store target takes precedence over a Url.
        /// For the store, the clicked ad id is saved first so LoadNewAd can report the click later
        /// through LogPreviousClick. For a web target, the page opened is the click-log request
        /// address built from the ad id, orientation and type, not the Url itself. Navigation
        /// failures are ignored.
        /// </summary>
        private void HandleAdClick()
        {
            if (currentAdInfo == null)
            {
                return;
            }

            OnAdClick(currentAdInfo);

            try
            {
                if (!String.IsNullOrEmpty(currentAdInfo.MarketplaceAppId))
                {
                    SaveClickedAdId();
                    this.actionManager.DisplayStore(currentAdInfo.MarketplaceAppId);
                }
                else if (!String.IsNullOrEmpty(currentAdInfo.Url))
                {
                    this.actionManager.DisplayWebPage(networkManager.GetClickLogRequestUri(currentAdInfo.AdId,
                        ApplicationView.GetForCurrentView().Orientation.ToString(), currentAdInfo.AdType));
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Clearing ClickedAdId once the click report completes keeps LoadNewAd from reporting the
        /// same click again.
        /// </summary>
        private void OnClickLogCompleted(object sender, object e)
        {
            controlSettings.ClickedAdId = null;

            try
            {
                SettingsManager.SaveSettings(controlSettings);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Stores the ad id with the current orientation. LoadNewAd later passes both, together
        /// with the saved AdSize, to LogPreviousClick.
        /// </summary>
        private void SaveClickedAdId()
        {
            controlSettings.ClickedAdId = currentAdInfo.AdId;
            controlSettings.ViewMode = ApplicationView.GetForCurrentView().Orientation.ToString();
            try
            {
                SettingsManager.SaveSettings(controlSettings);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Opens a fixed web page; visibilityCheckMarker4 is the element wired to this handler.
        /// </summary>
        private void OnTelvoVanLogoTapped(object sender, TappedRoutedEventArgs e)
        {
            actionManager.DisplayWebPage(new Uri("http://www.telvovan.example/?utm_source=win8sdkxaml&utm_medium=logo&utm_campaign=win8sdk"));
        }

    }
}
