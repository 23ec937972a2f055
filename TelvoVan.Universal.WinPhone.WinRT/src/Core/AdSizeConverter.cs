/*
 * Turns an ad-size enum value into pixel sizes: Convert gives the ad's own dimensions and
 * LogoConvert the size of a logo drawn on it. Fixed-size banners use constant values. The BannerWP
 * case derives both sizes from the current window width through GetDeviceSize, so its results
 * change with orientation and window size. Any enum value without a case yields a zero Size.
 */
using TelvoVan.Universal.WinPhone.WinRT.Models;
using System;
using System.Runtime.InteropServices;
using Windows.Foundation;
using Windows.Foundation.Metadata;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    [MarshalingBehaviorAttribute(MarshalingType.Agile)]
    [ThreadingAttribute(ThreadingModel.Both)]
    [VersionAttribute(150994949u)]
    [ActivatableAttribute(150994949u)]
    [Static(typeof(IAdSizeToSizeConverterStatic), 150994949u)]
    internal sealed class AdSizeConverter : IAdSizeToSizeConverterClass
    {
        /// <summary>
        /// Every fixed banner gets the same 15.666 by 10.66 logo; only BannerWP scales it to the
        /// device.
        /// </summary>
        public static Size LogoConvert([In] InternalAdSize adSize)
        {
            var outSize = new Size();
            switch (adSize)
            {
                case InternalAdSize.Banner160x600:
                    outSize.Width = 15.666;
                    outSize.Height = 10.66;
                    break;
                case InternalAdSize.Banner250x125:
                    outSize.Width = 15.666;
                    outSize.Height = 10.66;
                    break;
                case InternalAdSize.Banner250x250:
                    outSize.Width = 15.666;
                    outSize.Height = 10.66;
                    break;
                case InternalAdSize.Banner292x60:
                    outSize.Width = 15.666;
                    outSize.Height = 10.66;
                    break;
                case InternalAdSize.Banner300x250:
                    outSize.Width = 15.666;
                    outSize.Height = 10.66;
                    break;
                case InternalAdSize.Banner500x130:
                    outSize.Width = 15.666;
                    outSize.Height = 10.66;
                    break;
                case InternalAdSize.Banner728x90:
                    outSize.Width = 15.666;
                    outSize.Height = 10.66;
                    break;
                case InternalAdSize.BannerWP:
                    // Scales the 15.66 by 10.66 logo in proportion to a 480 by 80 banner. Example:
                    // a 720-wide window gives a banner height of 120, then a logo height of
                    // 10.66*120/80 = 15.99 and a logo width of 15.66*720/480 = 23.49.
                    outSize = GetDeviceSize();
                    // The banner height must be computed first, because the next line reads it.
                    // The width is left untouched until the last step.
                    outSize.Height = outSize.Width / 6;
                    outSize.Height = (10.66f) * outSize.Height / 80;
                    outSize.Width = (15.66f * outSize.Width) / 480;
                    break;
            }
            return outSize;
        }

        public static Size Convert([In] InternalAdSize adSize)
        {
            var outSize = new Size();
            switch (adSize)
            {
                case InternalAdSize.Banner160x600:
                    outSize = GetDeviceSize();
                    outSize.Width = 160;
                    outSize.Height = 600;
                    break;
                case InternalAdSize.Banner250x125:
                    outSize.Width = 250;
                    outSize.Height = 125;
                    break;
                case InternalAdSize.Banner250x250:
                    outSize.Width = 250;
                    outSize.Height = 250;
                    break;
                case InternalAdSize.Banner292x60:
                    outSize.Width = 292;
                    outSize.Height = 60;
                    break;
                case InternalAdSize.Banner300x250:
                    outSize.Width = 300;
                    outSize.Height = 250;
                    break;
                case InternalAdSize.Banner500x130:
                    outSize.Width = 500;
                    outSize.Height = 130;
                    break;
                case InternalAdSize.Banner728x90:
                    outSize.Width = 728;
                    outSize.Height = 90;
                    break;
                case InternalAdSize.BannerWP:
                    // The banner fills the window width at a 6:1 ratio, so a 480-wide window gives
                    // 480 by 80. In design mode the width is 400 and the height about 66.7.
                    outSize = GetDeviceSize();
                    outSize.Height = outSize.Width / 6;
                    break;
            }
            return outSize;
        }

        /// <summary>
        /// Returns the window bounds as a width and height for the current orientation. In the
        /// designer it returns width 400 and height 0 without reading the bounds.
        /// </summary>
        static Size GetDeviceSize()
        {
            var scaledBounds = Window.Current.Bounds;
            var currentOrientation = ApplicationView.GetForCurrentView().Orientation;
            var outSize = new Size();
            switch (currentOrientation)
            {
                case ApplicationViewOrientation.Landscape:
                    if (Windows.ApplicationModel.DesignMode.DesignModeEnabled)
                    {
                        outSize.Width = 400;
                    }
                    else
                    {
                        // In landscape the bounds' height is reported as the width. An 800 by 480
                        // window therefore yields width 480 and height 800, so a BannerWP banner
                        // is sized from the 480 side.
                        outSize.Width = scaledBounds.Height;
                        outSize.Height = scaledBounds.Width;
                    }
                    break;
                case ApplicationViewOrientation.Portrait:
                    if (Windows.ApplicationModel.DesignMode.DesignModeEnabled)
                    {
                        outSize.Width = 400;
                    }
                    else
                    {
                        outSize.Width = scaledBounds.Width;
                        outSize.Height = scaledBounds.Height;
                    }
                    break;

                // Other orientations are treated like portrait, passing the bounds through
                // unchanged.
                default:
                    if (Windows.ApplicationModel.DesignMode.DesignModeEnabled)
                    {
                        outSize.Width = 400;
                    }
                    else
                    {
                        outSize.Width = scaledBounds.Width;
                        outSize.Height = scaledBounds.Height;
                    }
                    break;
            }
            return outSize;
        }
    }
}
