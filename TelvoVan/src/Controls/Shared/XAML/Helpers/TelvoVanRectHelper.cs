/*
 * Offers an approximate test for whether one rectangle lies inside another, with a margin that
 * scales with the inner rectangle's size.
 */
namespace TelvoVan.Controls.Shared.XAML.Helpers
{
    using global::Windows.Foundation;

    internal static class TelvoVanRectHelper
    {
        public static bool IsRectInsideRectApprox(this Rect outerRectangle, Rect innerRectangle)
        {
            // Each edge of the inner rectangle may overshoot the outer one by strictly less than
            // 10% of the inner width or height. For example, an inner rectangle 50 wide may start
            // at most just under 5 units left of the outer X.
            if (outerRectangle.X < innerRectangle.X + (innerRectangle.Width * 0.1d) &&
                outerRectangle.Y < innerRectangle.Y + (innerRectangle.Height * 0.1d) &&
                outerRectangle.X + outerRectangle.Width + (innerRectangle.Width * 0.1d) >
                innerRectangle.X + innerRectangle.Width &&
                outerRectangle.Y + outerRectangle.Height + (innerRectangle.Height * 0.1d) >
                innerRectangle.Y + innerRectangle.Height)
                return true;
            return false;
        }
    }
}
