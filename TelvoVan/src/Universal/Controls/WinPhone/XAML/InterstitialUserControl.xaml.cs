/*
 * Shows an image as an interstitial ad that fills five sixths of the window in each direction,
 * centred in the space the status bar leaves free. The constructors set the image; once the
 * control is loaded, the Loaded handler sizes and places the grid, hooks image resizing, and
 * starts the show animation. The close overlay is kept the same size as the rendered image. Taps
 * on the close area or on the ad are raised as internal events for the owner to handle.
 */
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Popups;
using Windows.System;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.ViewManagement;
using Windows.Phone.UI.Input;

namespace TelvoVan.Universal.Controls.WinPhone.XAML
{
    sealed partial class InterstitialUserControl : UserControl
    {
        /// <summary>
        /// Private so that every instance gets its image through a public constructor;
        /// InitializeComponent must run first so the named elements exist before Loaded is hooked.
        /// </summary>
        private InterstitialUserControl()
        {
            InitializeComponent();
            Loaded += InterstitialUserControl_Loaded;
        }

        /// <summary>
        /// Chains to the private constructor so the XAML elements exist before the image source is
        /// set.
        /// </summary>
        public InterstitialUserControl(BitmapImage bitmapImage) : this()
        {
            image.Source = bitmapImage;
        }

        public InterstitialUserControl(string imageUrl) : this()
        {
            // The string must be an absolute URI, because System.Uri throws on a relative string.
            image.Source = new BitmapImage(new System.Uri(imageUrl));
        }

        private void InterstitialUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Window bounds are in view pixels, so every size and margin below is in view pixels.
            Size screenSize = GetScreenSize();
            StatusBar statusBar = StatusBar.GetForCurrentView();

            // show the ad below status bar, if status bar is visible
            Thickness marginBorder = new Thickness();
            Size adSize = new Size();
            // When the status bar is hidden, the full window is used and only the centring margins
            // below apply.
            if (IsStatusBarVisible(statusBar))
            {
                // The status bar sits on a different edge in each orientation, so only that edge
                // is shrunk and given a margin; for any other orientation value, nothing is
                // adjusted.
                switch (DisplayInformation.GetForCurrentView().CurrentOrientation)
                {
                    case Windows.Graphics.Display.DisplayOrientations.Landscape:
                        screenSize.Width -= statusBar.OccludedRect.Width;
                        marginBorder.Left = statusBar.OccludedRect.Width;
                        break;
                    case Windows.Graphics.Display.DisplayOrientations.LandscapeFlipped:
                        screenSize.Width -= statusBar.OccludedRect.Width;
                        marginBorder.Right = statusBar.OccludedRect.Width;
                        break;
                    case Windows.Graphics.Display.DisplayOrientations.Portrait:
                        screenSize.Height -= statusBar.OccludedRect.Height;
                        marginBorder.Top = statusBar.OccludedRect.Height;
                        break;
                    case Windows.Graphics.Display.DisplayOrientations.PortraitFlipped:
                        screenSize.Height -= statusBar.OccludedRect.Height;
                        marginBorder.Bottom = statusBar.OccludedRect.Height;
                        break;
                }
            }
            // Example in portrait, 400 by 800 with a 32-high status bar: the usable area is 400 by
            // 768, so the ad is about 333.3 by 640.
            adSize.Width = screenSize.Width * (5.0 / 6);
            adSize.Height = screenSize.Height * (5.0 / 6);

            // The remaining space is split evenly on each side and added to any status bar margin;
            // in the example that gives about 33.3 left and right, 96 at the top and 64 at the
            // bottom.
            marginBorder.Left += (screenSize.Width - adSize.Width) / 2;
            marginBorder.Top += (screenSize.Height - adSize.Height) / 2;
            marginBorder.Right += (screenSize.Width - adSize.Width) / 2;
            marginBorder.Bottom += (screenSize.Height - adSize.Height) / 2;
            grid.Width = adSize.Width;
            grid.Height = adSize.Height;
            grid.Margin = marginBorder;

            // Hooked only after loading, so the overlay follows the image's size from then on.
            image.SizeChanged += image_SizeChanged;
            // Started after the grid is sized, so the animation runs on the final layout.
            ShowUserControl.Begin();
        }

        private void image_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Matching the image's rendered size makes the close overlay cover exactly the
            // picture, not the empty parts of the grid.
            closeOverlay.Width = image.ActualWidth;
            closeOverlay.Height = image.ActualHeight;
        }

        private static Size GetScreenSize()
        {
            // Every orientation, including the default case, returns the window bounds unchanged.
            Rect bounds = Window.Current.Bounds;
            var currentOrientation = Windows.Graphics.Display.DisplayInformation.GetForCurrentView().CurrentOrientation;
            Size size = new Size();
            switch (currentOrientation)
            {
                case Windows.Graphics.Display.DisplayOrientations.Landscape:
                    size.Width = bounds.Width;
                    size.Height = bounds.Height;
                    break;
                case Windows.Graphics.Display.DisplayOrientations.LandscapeFlipped:
                    size.Width = bounds.Width;
                    size.Height = bounds.Height;
                    break;
                case Windows.Graphics.Display.DisplayOrientations.Portrait:
                    size.Width = bounds.Width;
                    size.Height = bounds.Height;
                    break;
                case Windows.Graphics.Display.DisplayOrientations.PortraitFlipped:
                    size.Width = bounds.Width;
                    size.Height = bounds.Height;
                    break;
                default:
                    size.Width = bounds.Width;
                    size.Height = bounds.Height;
                    break;
            }
            return size;
        }

        internal event TappedEventHandler CloseTapped;

        private void OnClosedGridTapped(object sender, TappedRoutedEventArgs e)
        {
            // Raised with a null sender and null arguments, so handlers cannot read tap details
            // from them.
            if (CloseTapped != null)
            {
                CloseTapped(null, null);
            }
        }

        internal event TappedEventHandler AdTapped;

        private void OnAdTapped(object sender, TappedRoutedEventArgs e)
        {
            // Like CloseTapped, raised with null sender and arguments.
            if (AdTapped != null)
            {
                AdTapped(null, null);
            }
        }

        /// <summary>
        /// Determines whether status bar is visible
        /// </summary>
        /// <param name="statusBar">Current status bar</param>
        /// <returns>True if the status bar is visible</returns>
        private bool IsStatusBarVisible(StatusBar statusBar)
        {
            Rect occludedRectangle = statusBar.OccludedRect;
            // A zero-size occluded rectangle at the origin counts as hidden; any other rectangle
            // counts as visible.
            return occludedRectangle.Left != 0 || occludedRectangle.Right != 0 || occludedRectangle.Bottom != 0 || occludedRectangle.Top != 0;
        }
    }
}
