/*
 * Decides whether a UI element is visually covered by hit-testing four marker elements against the
 * Page that hosts it. For each marker, the topmost element found in the marker's area must be the
 * marker itself or one of its descendants. The first marker that fails reports the element found
 * over it through an out parameter. In test mode, a semi-transparent red Border is also placed
 * over the outermost covering ancestor so the overlap can be seen. A separate check reports
 * whether an element appears rescaled in the window.
 */
namespace TelvoVan.Helpers
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Linq;
    using global::Windows.Foundation;
    using global::Windows.UI;
    using global::Windows.UI.Xaml;
    using global::Windows.UI.Xaml.Controls;
    using global::Windows.UI.Xaml.Media;
    using global::Windows.UI.Xaml.Shapes;

    internal static class ObstructionDetector
    {
        /// <summary>
        /// Compares the element's layout size with its rounded bounding box in window coordinates.
        /// It returns true only when the box matches neither the plain size nor the swapped size,
        /// so a quarter-turn rotation alone does not count. For example, a 100x50 element shown as
        /// 50x100 gives false, and shown as 200x100 gives true.
        /// </summary>
        public static bool IsElementScaled(FrameworkElement uiElement)
        {
            var transform = uiElement.TransformToVisual(Window.Current.Content);
            var bounds = transform.TransformBounds(new Rect(0, 0, uiElement.ActualWidth, uiElement.ActualHeight));

            return (Math.Round(uiElement.ActualHeight) != Math.Round(bounds.Height) ||
                    Math.Round(uiElement.ActualWidth) != Math.Round(bounds.Width)) &&
                   (Math.Round(uiElement.ActualHeight) != Math.Round(bounds.Width) ||
                    Math.Round(uiElement.ActualWidth) != Math.Round(bounds.Height));
        }

        /// <summary>
        /// Walks up the visual tree from the target's parent and returns the first Page it meets,
        /// or null once the root is passed.
        /// </summary>
        private static Page GetPage(DependencyObject target)
        {
            var page = VisualTreeHelper.GetParent(target);
            while (page != null && !(page is Page))
            {
                page = VisualTreeHelper.GetParent(page);
            }

            return page as Page;
        }

        /// <summary>
        /// Same upward walk as GetPage, but it stops at the nearest Frame ancestor.
        /// </summary>
        private static Frame GetFrame(DependencyObject target)
        {
            var frame = VisualTreeHelper.GetParent(target);
            while (frame != null && !(frame is Frame))
            {
                frame = VisualTreeHelper.GetParent(frame);
            }

            return frame as Frame;
        }

        /// <summary>
        /// Returns true when at least one marker is covered. The markers are checked in order and
        /// &amp;&amp; stops at the first failure, so culpritElement describes that marker, or stays
        /// null when every marker passes. A missing Page or Frame ancestor, or any exception,
        /// yields false, meaning not obstructed.
        /// </summary>
        public static bool IsElementObstructed(FrameworkElement target,
            FrameworkElement visibilityCheckMarker1, FrameworkElement visibilityCheckMarker2,
            FrameworkElement visibilityCheckMarker3, FrameworkElement visibilityCheckMarker4,
            out FrameworkElement culpritElement,
            bool isTest)
        {
            culpritElement = null;
            try
            {
                var page = GetPage(target);
                if (page == null) return false;
                var frame = GetFrame(target);
                if (frame == null) return false;

                try
                {
                    if (IsElementOnTop(frame, page, visibilityCheckMarker1, out culpritElement, isTest) &&
                        IsElementOnTop(frame, page, visibilityCheckMarker2, out culpritElement, isTest) &&
                        IsElementOnTop(frame, page, visibilityCheckMarker3, out culpritElement, isTest) &&
                        IsElementOnTop(frame, page, visibilityCheckMarker4, out culpritElement, isTest))
                    {
                        return false;
                    }

                    return true;
                }
                catch
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Starting from the element hit over the marker, climbs one parent at a time while the
        /// overload below still ranks that parent above the marker. It returns the last element
        /// reached, which is the outermost ancestor of the covering content that still lies over
        /// the marker.
        /// </summary>
        private static FrameworkElement GetRootCoveringElement(Frame frame, Page page, FrameworkElement target, DependencyObject culpritElement)
        {
            DependencyObject relativeCulpritElement = culpritElement;
            while (IsElementOnTop(frame, page, target, VisualTreeHelper.GetParent(relativeCulpritElement) as FrameworkElement))
            {
                relativeCulpritElement = VisualTreeHelper.GetParent(relativeCulpritElement);
            }
            return (FrameworkElement)relativeCulpritElement;
        }

        /// <summary>
        /// Converts each element's bounds into Frame coordinates, hit-tests each area against the
        /// Page and compares each element's index in its own result list. Hit-test results come
        /// topmost first, so true means secondElement ranks higher than firstElement. IndexOf gives
        /// -1 for an element missing from its list, so for example index1 = 3 and index2 = -1
        /// returns true.
        /// </summary>
        private static bool IsElementOnTop(Frame frame, Page page, FrameworkElement firstElement, FrameworkElement secondElement)
        {
            GeneralTransform firstTransform = firstElement.TransformToVisual(frame);
            GeneralTransform secondTransform = secondElement.TransformToVisual(frame);

            Rect firstRect = firstTransform.TransformBounds(new Rect(0, 0, firstElement.ActualWidth, firstElement.ActualHeight));
            Rect secondRect = secondTransform.TransformBounds(new Rect(0, 0, secondElement.ActualWidth, secondElement.ActualHeight));

            IEnumerable<UIElement> elementsInHostCoordinates1 =
                VisualTreeHelper.FindElementsInHostCoordinates(firstRect, page);
            IEnumerable<UIElement> elementsInHostCoordinates2 =
                VisualTreeHelper.FindElementsInHostCoordinates(secondRect, page);

            var list1 = elementsInHostCoordinates1.ToList();
            var list2 = elementsInHostCoordinates2.ToList();

            // If either area hits nothing, the comparison is skipped and the result is false,
            // which ends the climb in GetRootCoveringElement.
            if (list1.Count <= 0 || list2.Count <= 0) return false;

            var index1 = list1.IndexOf(firstElement);
            var index2 = list2.IndexOf(secondElement);
            return index1 > index2;
        }

        private static bool IsElementOnTop(Frame frame, Page page, FrameworkElement marker, out FrameworkElement culpritElement, bool isTest)
        {
            culpritElement = null;

            GeneralTransform markerTransform = marker.TransformToVisual(frame);
            // The area is shrunk by one unit on every side so that elements merely touching the
            // marker's edge are not hit. For example, a 20x20 marker is tested as the 18x18 area
            // starting at (1,1).
            Rect hitArea = markerTransform.TransformBounds(new Rect(1, 1, marker.ActualWidth - 2, marker.ActualHeight - 2));

            IEnumerable<UIElement> elementsInHostCoordinates =
                VisualTreeHelper.FindElementsInHostCoordinates(hitArea, page);

            var list = elementsInHostCoordinates.ToList();

            // An empty hit-test result also counts as covered, but culpritElement is left null.
            if (list.Count == 0)
            {
                return false;
            }

            var isTopChild = IsElementChildOf(list.First(), marker);

            if (isTopChild)
            {
                return true;
            }

            // The caller receives the topmost hit element itself, not the root found next; that
            // root is used only for the test overlay.
            culpritElement = (FrameworkElement)list.First();

            var rootCoveringElement = GetRootCoveringElement(frame, page, marker, culpritElement);

            if (isTest)
            {
                AddCollisionMarker(rootCoveringElement);
            }

            return false;
        }

        /// <summary>
        /// Builds a red Border with alpha 200 that copies the culprit's size, margin, alignment,
        /// grid cell and render transform so it lands on the same spot. The Border is added only
        /// when the culprit's logical parent is a Panel; otherwise it is discarded.
        /// </summary>
        private static void AddCollisionMarker(FrameworkElement culpritFrameworkElement)
        {
            Border collisionMarker = new Border
            {
                Background = new SolidColorBrush(Color.FromArgb(200, 255, 0, 0)),
                Margin = culpritFrameworkElement.Margin,
                Width = culpritFrameworkElement.ActualWidth,
                Height = culpritFrameworkElement.ActualHeight,
                VerticalAlignment = culpritFrameworkElement.VerticalAlignment,
                HorizontalAlignment = culpritFrameworkElement.HorizontalAlignment,
                RenderTransform = culpritFrameworkElement.RenderTransform,
                RenderTransformOrigin = culpritFrameworkElement.RenderTransformOrigin
            };

            collisionMarker.SetValue(Grid.RowProperty, culpritFrameworkElement.GetValue(Grid.RowProperty));
            collisionMarker.SetValue(Grid.ColumnProperty, culpritFrameworkElement.GetValue(Grid.ColumnProperty));
            // The ZIndex is read as an int and raised by one, so for example a culprit at ZIndex 4
            // gets a marker at 5, drawn above it within the same panel.
            collisionMarker.SetValue(Canvas.ZIndexProperty, (int)culpritFrameworkElement.GetValue(Canvas.ZIndexProperty) + 1);

            if (!(culpritFrameworkElement.Parent is Panel)) return;
            var panel = (Panel)culpritFrameworkElement.Parent;
            panel.Children.Add(collisionMarker);
        }

        /// <summary>
        /// Returns true when element is parent itself or any of its visual ancestors is parent. The
        /// walk ends when GetParent returns null at the root.
        /// </summary>
        private static bool IsElementChildOf(DependencyObject element, DependencyObject parent)
        {
            var currentElement = element;

            while (currentElement != null)
            {
                if (currentElement == parent)
                {
                    return true;
                }

                currentElement = VisualTreeHelper.GetParent(currentElement);
            }

            return false;
        }
    }
}
