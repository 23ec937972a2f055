// Stand-in for the Windows Runtime XAML media: colours and brushes, images read from bytes or
// named by URI, transforms, hit testing in the visual tree, and storyboards that finish at once
// since nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.UI
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) { return new Color { A = a, R = r, G = g, B = b }; }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
    }
}

namespace Windows.UI.Xaml.Media
{
    public class Brush : DependencyObject
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public sealed class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
    }

    public class ImageSource : DependencyObject
    {
    }

    public abstract class GeneralTransform : DependencyObject
    {
        public abstract Rect TransformBounds(Rect rect);
    }

    internal sealed class AffineTransform : GeneralTransform
    {
        private readonly Affine affine;

        public AffineTransform(Affine affine) { this.affine = affine; }

        public override Rect TransformBounds(Rect rect) { return affine.Apply(rect); }
    }

    public abstract class Transform : GeneralTransform
    {
        internal abstract Affine Matrix { get; }

        public override Rect TransformBounds(Rect rect) { return Matrix.Apply(rect); }
    }

    public sealed class ScaleTransform : Transform
    {
        public double ScaleX { get; set; } = 1;
        public double ScaleY { get; set; } = 1;

        internal override Affine Matrix { get { return new Affine { ScaleX = ScaleX, ScaleY = ScaleY }; } }
    }

    public sealed class RectangleGeometry : DependencyObject
    {
        public Rect Rect { get; set; }
    }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference)
        {
            var element = reference as UIElement;
            return element == null ? null : element.VisualParent;
        }

        public static int GetChildrenCount(DependencyObject reference)
        {
            var element = reference as UIElement;
            return element == null ? 0 : element.VisualChildren.Count();
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return ((UIElement)reference).VisualChildren.ElementAt(childIndex);
        }

        /// <summary>
        /// The shown, hit-testable elements of the subtree whose window bounds overlap the
        /// rectangle, topmost first: later siblings and higher Canvas.ZIndex above, children
        /// above their parent.
        /// </summary>
        public static IEnumerable<UIElement> FindElementsInHostCoordinates(Rect intersectingRect, UIElement subtree)
        {
            var drawOrder = new List<UIElement>();
            Collect(subtree, drawOrder);
            drawOrder.Reverse();
            return drawOrder.Where(element => element.HasHitArea && element.IsShown && Overlaps(element.WindowBounds, intersectingRect)).ToList();
        }

        private static void Collect(UIElement element, List<UIElement> drawOrder)
        {
            drawOrder.Add(element);
            foreach (var child in element.VisualChildren.OrderBy(c => (int)c.GetValue(Controls.Canvas.ZIndexProperty)))
            {
                Collect(child, drawOrder);
            }
        }

        private static bool Overlaps(Rect a, Rect b)
        {
            return a.Width > 0 && a.Height > 0 && a.X < b.X + b.Width && b.X < a.X + a.Width && a.Y < b.Y + b.Height && b.Y < a.Y + a.Height;
        }
    }
}

namespace Windows.UI.Xaml.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }

        /// <summary>
        /// Reads the stream from its position; a PNG gives its size from its header.
        /// </summary>
        public void SetSource(IRandomAccessStream streamSource)
        {
            var bytes = new MemoryStream();
            streamSource.AsStream().CopyTo(bytes);
            var data = bytes.ToArray();
            // Only PNG data sets PixelWidth and PixelHeight; JPEG, BMP or GIF data leaves them at
            // 0, unlike Windows, which decodes those formats too.
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                PixelWidth = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                PixelHeight = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
        }
    }

    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage() { }
        /// <summary>
        /// The URI is only stored: nothing is loaded and the pixel size stays 0, unlike Windows,
        /// which loads the image and then sets its size.
        /// </summary>
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        public Uri UriSource { get; set; }
    }

    public sealed class RenderTargetBitmap : ImageSource
    {
        public int PixelWidth { get; private set; }
        public int PixelHeight { get; private set; }

        public IAsyncAction RenderAsync(UIElement element)
        {
            var size = element.RenderSize;
            // No pixels are captured, and the size is the element's RenderSize truncated, unlike
            // Windows, where the pixel size also follows the display scale.
            PixelWidth = (int)size.Width;
            PixelHeight = (int)size.Height;
            return Task.CompletedTask.AsAsyncAction();
        }
    }
}

namespace Windows.UI.Xaml.Media.Animation
{
    public enum EasingMode { EaseOut = 0, EaseIn = 1, EaseInOut = 2 }

    public class EasingFunctionBase : DependencyObject
    {
        public EasingMode EasingMode { get; set; }
    }

    public sealed class BackEase : EasingFunctionBase
    {
    }

    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }

        public static KeyTime FromTimeSpan(TimeSpan timeSpan) { return new KeyTime { TimeSpan = timeSpan }; }
    }

    public class Timeline : DependencyObject
    {
        internal DependencyObject Target { get; set; }
        internal string TargetProperty { get; set; }
    }

    public sealed class EasingDoubleKeyFrame : DependencyObject
    {
        public KeyTime KeyTime { get; set; }
        public double Value { get; set; }
        public EasingFunctionBase EasingFunction { get; set; }
    }

    public sealed class DoubleAnimationUsingKeyFrames : Timeline
    {
        public IList<EasingDoubleKeyFrame> KeyFrames { get; } = new List<EasingDoubleKeyFrame>();
    }

    /// <summary>
    /// Nothing is drawn, so a storyboard completes as soon as it begins.
    /// </summary>
    public sealed class Storyboard : Timeline
    {
        public IList<Timeline> Children { get; } = new List<Timeline>();

        public event EventHandler<object> Completed;

        public static void SetTarget(Timeline element, DependencyObject value) { element.Target = value; }

        public static void SetTargetProperty(Timeline element, string path) { element.TargetProperty = path; }

        public void Begin()
        {
            // Completed runs on the caller's thread before Begin returns, with null arguments,
            // unlike Windows, which raises it later, after the timeline's duration has run.
            var handler = Completed;
            if (handler != null)
            {
                handler(this, null);
            }
        }

        public void Stop()
        {
        }
    }
}
