/*
 * Converts view-pixel bounds into physical measures. Width and height are scaled to raw pixels and
 * divided by the display's horizontal raw DPI, which gives the screen diagonal in inches.
 * Orientation handling returns a size-only rectangle whose sides follow the current view
 * orientation.
 */
using TelvoVan.Universal.WinPhone.WinRT.Models;
using System;
using System.Runtime.InteropServices;
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.UI.ViewManagement;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    static class ScreenHelper
    {
        private static Rect FixBoundsOrientation(Rect bounds)
        {
            ApplicationViewOrientation orientation = ApplicationView.GetForCurrentView().Orientation;
            // The new Rect leaves X and Y at zero, so only the size is carried over.
            Rect newBounds = new Rect();

            switch (orientation)
            {
                // In landscape the sides are swapped. For example, 800x480 bounds become width 480
                // and height 800.
                case ApplicationViewOrientation.Landscape:
                    newBounds.Width = bounds.Height;
                    newBounds.Height = bounds.Width;
                    break;
                case ApplicationViewOrientation.Portrait:
                    newBounds.Width = bounds.Width;
                    newBounds.Height = bounds.Height;
                    break;
                default:
                    newBounds.Width = bounds.Width;
                    newBounds.Height = bounds.Height;
                    break;
            }

            return newBounds;

        }
        public static double GetDiagonal([In] Rect bounds, [In] double rawPixelsPerViewPixels)
        {
            double width = GetWidth(bounds, rawPixelsPerViewPixels);
            double height = GetHeight(bounds, rawPixelsPerViewPixels);
            double dpi = GetDPI(bounds, rawPixelsPerViewPixels);
            // This is Pythagoras on the sides in inches. For example, 480x800 view pixels at scale
            // 1.5 give 720x1200 raw pixels. At 300 DPI that is 2.4 and 4 inches, so the diagonal
            // is sqrt(5.76+16), about 4.66.
            return Math.Sqrt(Math.Pow(width / dpi, 2) + Math.Pow(height / dpi, 2));
        }

        public static double GetWidth([In] Rect bound, [In] double rawPixelsPerViewPixels)
        {
            // Multiplying by the raw-pixels-per-view-pixel factor turns view units into physical
            // pixels.
            return rawPixelsPerViewPixels * bound.Width;
        }

        public static double GetHeight([In] Rect bound, [In] double rawPixelsPerViewPixels)
        {
            return rawPixelsPerViewPixels * bound.Height ;
        }

        public static double GetDPI([In] Rect bound, [In] double rawPixelsPerViewPixels)
        {
            // The value comes from the current view's display, and the arguments do not affect it.
            return DisplayInformation.GetForCurrentView().RawDpiX;
        }
    }
}
