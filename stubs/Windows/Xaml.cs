// Stand-in for the Windows Runtime XAML framework: dependency properties, a visual tree with a
// plain layout (size from Width/Height or the parent, position from Margin and alignment),
// Loaded/Unloaded as elements join or leave the window, timers, and taps at a window point.
// Nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Windows.Foundation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml
{
    public enum Visibility { Visible = 0, Collapsed = 1 }
    public enum HorizontalAlignment { Left = 0, Center = 1, Right = 2, Stretch = 3 }
    public enum VerticalAlignment { Top = 0, Center = 1, Bottom = 2, Stretch = 3 }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public sealed class SizeChangedEventArgs : RoutedEventArgs
    {
        internal SizeChangedEventArgs(Size previousSize, Size newSize) { PreviousSize = previousSize; NewSize = newSize; }
        public Size PreviousSize { get; private set; }
        public Size NewSize { get; private set; }
    }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public sealed class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }
        public DependencyProperty Property { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null) { }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }
        public object DefaultValue { get; private set; }
        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public sealed class DependencyProperty
    {
        private DependencyProperty(string name, Type propertyType, PropertyMetadata metadata)
        {
            PropertyType = propertyType;
            Metadata = metadata ?? new PropertyMetadata(null);
        }

        internal Type PropertyType { get; private set; }
        internal PropertyMetadata Metadata { get; private set; }

        /// <summary>
        /// Register and RegisterAttached keep only the value type and metadata; the name and owner
        /// type are dropped, so a property is not tied to its owner as it is in Windows.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(name, propertyType, typeMetadata);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(name, propertyType, defaultMetadata);
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return values.TryGetValue(dp, out value) ? value : dp.Metadata.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            var oldValue = GetValue(dp);
            values[dp] = value;
            if (!Equals(oldValue, value) && dp.Metadata.PropertyChangedCallback != null)
            {
                dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(dp, oldValue, value));
            }
        }
    }

    /// <summary>
    /// An affine map without rotation: x' = ScaleX * x + OffsetX.
    /// </summary>
    internal struct Affine
    {
        public double ScaleX, ScaleY, OffsetX, OffsetY;

        public static readonly Affine Identity = new Affine { ScaleX = 1, ScaleY = 1 };

        public static Affine Translate(double x, double y) { return new Affine { ScaleX = 1, ScaleY = 1, OffsetX = x, OffsetY = y }; }

        public Affine Then(Affine inner)
        {
            return new Affine
            {
                ScaleX = ScaleX * inner.ScaleX,
                ScaleY = ScaleY * inner.ScaleY,
                OffsetX = ScaleX * inner.OffsetX + OffsetX,
                OffsetY = ScaleY * inner.OffsetY + OffsetY
            };
        }

        public Affine Inverse()
        {
            return new Affine { ScaleX = 1 / ScaleX, ScaleY = 1 / ScaleY, OffsetX = -OffsetX / ScaleX, OffsetY = -OffsetY / ScaleY };
        }

        public Rect Apply(Rect rect)
        {
            double x1 = ScaleX * rect.X + OffsetX, x2 = ScaleX * (rect.X + rect.Width) + OffsetX;
            double y1 = ScaleY * rect.Y + OffsetY, y2 = ScaleY * (rect.Y + rect.Height) + OffsetY;
            return new Rect(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
        }
    }

    public class UIElement : DependencyObject
    {
        private Visibility visibility;

        public Visibility Visibility
        {
            get { return visibility; }
            // Setting Visibility runs the layout pass at once, so SizeChanged handlers fire inside
            // this setter; Windows lays out later and asynchronously.
            set
            {
                visibility = value;
                UpdateLayout();
            }
        }

        public double Opacity { get; set; } = 1.0;
        public bool IsHitTestVisible { get; set; } = true;
        public Transform RenderTransform { get; set; }
        public Point RenderTransformOrigin { get; set; }
        public RectangleGeometry Clip { get; set; }

        public event TappedEventHandler Tapped;
        public event PointerEventHandler PointerEntered;
        public event PointerEventHandler PointerExited;

        internal UIElement VisualParent { get; set; }
        internal bool IsLive { get; private set; }

        internal virtual IEnumerable<UIElement> VisualChildren { get { return Enumerable.Empty<UIElement>(); } }

        /// <summary>
        /// Whether a tap on the element's own area lands on it.
        /// </summary>
        internal virtual bool HasHitArea { get { return false; } }

        internal virtual void OnGoingLive() { }
        internal virtual void RaiseLoaded() { }
        internal virtual void RaiseUnloaded() { }

        internal virtual Size RenderSize { get { return new Size(); } }
        internal virtual Point LayoutOffset { get { return new Point(); } }

        public GeneralTransform TransformToVisual(UIElement visual)
        {
            var toWindow = ToWindow();
            return new AffineTransform(visual == null ? toWindow : visual.ToWindow().Inverse().Then(toWindow));
        }

        public void UpdateLayout()
        {
            var root = this;
            while (root.VisualParent != null)
            {
                root = root.VisualParent;
            }
            if (root.IsLive)
            {
                LayoutPass(root);
            }
        }

        internal Affine ToWindow()
        {
            var parent = VisualParent != null ? VisualParent.ToWindow() : Affine.Identity;
            var offset = LayoutOffset;
            var local = Affine.Translate(offset.X, offset.Y);
            if (RenderTransform != null)
            {
                var size = RenderSize;
                var originX = RenderTransformOrigin.X * size.Width;
                var originY = RenderTransformOrigin.Y * size.Height;
                local = local.Then(Affine.Translate(originX, originY)).Then(RenderTransform.Matrix).Then(Affine.Translate(-originX, -originY));
            }
            return parent.Then(local);
        }

        internal Rect WindowBounds
        {
            get
            {
                var size = RenderSize;
                return ToWindow().Apply(new Rect(0, 0, size.Width, size.Height));
            }
        }

        internal bool IsShown
        {
            get
            {
                for (var element = this; element != null; element = element.VisualParent)
                {
                    if (element.Visibility != Visibility.Visible || !element.IsHitTestVisible)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal bool RaiseTapped(TappedRoutedEventArgs e)
        {
            var handler = Tapped;
            if (handler != null)
            {
                handler(this, e);
            }
            return e.Handled;
        }

        /// <summary>
        /// Detaches the old child and attaches the new one, loading or unloading it with this
        /// element.
        /// </summary>
        internal void ReplaceChild(UIElement oldChild, UIElement newChild)
        {
            if (oldChild != null)
            {
                GoDead(oldChild);
                oldChild.VisualParent = null;
            }
            if (newChild != null)
            {
                newChild.VisualParent = this;
                if (IsLive)
                {
                    GoLive(newChild);
                    LayoutPass(newChild);
                }
            }
        }

        /// <summary>
        /// Applies templates, then raises Loaded, parents before children.
        /// </summary>
        internal static void GoLive(UIElement element)
        {
            if (element.IsLive)
            {
                return;
            }
            element.IsLive = true;
            element.OnGoingLive();
            element.RaiseLoaded();
            foreach (var child in element.VisualChildren.ToList())
            {
                GoLive(child);
            }
        }

        internal static void GoDead(UIElement element)
        {
            if (!element.IsLive)
            {
                return;
            }
            element.IsLive = false;
            foreach (var child in element.VisualChildren.ToList())
            {
                GoDead(child);
            }
            element.RaiseUnloaded();
        }

        internal static void LayoutPass(UIElement root)
        {
            var framework = root as FrameworkElement;
            if (framework != null)
            {
                framework.CheckSizeChanged();
            }
            foreach (var child in root.VisualChildren.ToList())
            {
                LayoutPass(child);
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        private double width = double.NaN;
        private double height = double.NaN;
        private Size lastSize;

        public double Width { get { return width; } set { width = value; UpdateLayout(); } }
        public double Height { get { return height; } set { height = value; UpdateLayout(); } }
        /// <summary>
        /// Setting Margin or an alignment raises no layout pass here, so SizeChanged waits until
        /// some other change lays the tree out; in Windows these changes re-lay out the element.
        /// </summary>
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;
        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;
        public string Name { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public DependencyObject Parent { get { return VisualParent; } }

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;
        public event SizeChangedEventHandler SizeChanged;

        internal Dictionary<string, object> NameScope { get; set; }

        public double ActualWidth { get { return RenderSize.Width; } }
        public double ActualHeight { get { return RenderSize.Height; } }

        public object FindName(string name)
        {
            for (UIElement element = this; element != null; element = element.VisualParent)
            {
                var scoped = element as FrameworkElement;
                object found;
                if (scoped != null && scoped.NameScope != null && scoped.NameScope.TryGetValue(name, out found))
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The space the parent gives: the window for the root, the parent's size otherwise.
        /// </summary>
        private Size Available
        {
            get
            {
                if (VisualParent == null)
                {
                    var bounds = Window.Current.Bounds;
                    return new Size(bounds.Width, bounds.Height);
                }
                return VisualParent.RenderSize;
            }
        }

        internal override Size RenderSize
        {
            get
            {
                if (!IsLive || Visibility != Visibility.Visible)
                {
                    return new Size();
                }
                var available = Available;
                // Without an explicit Width or Height, an element that does not stretch gets a
                // size of 0 here, whereas Windows sizes it to its content.
                double w = !double.IsNaN(Width) ? Width
                    : HorizontalAlignment == HorizontalAlignment.Stretch ? Math.Max(0, available.Width - Margin.Left - Margin.Right) : 0;
                double h = !double.IsNaN(Height) ? Height
                    : VerticalAlignment == VerticalAlignment.Stretch ? Math.Max(0, available.Height - Margin.Top - Margin.Bottom) : 0;
                return new Size(w, h);
            }
        }

        internal override Point LayoutOffset
        {
            get
            {
                var available = Available;
                var size = RenderSize;
                double x, y;
                switch (HorizontalAlignment)
                {
                    case HorizontalAlignment.Left: x = Margin.Left; break;
                    case HorizontalAlignment.Right: x = available.Width - Margin.Right - size.Width; break;
                    default: x = Margin.Left + (available.Width - Margin.Left - Margin.Right - size.Width) / 2; break;
                }
                switch (VerticalAlignment)
                {
                    case VerticalAlignment.Top: y = Margin.Top; break;
                    case VerticalAlignment.Bottom: y = available.Height - Margin.Bottom - size.Height; break;
                    default: y = Margin.Top + (available.Height - Margin.Top - Margin.Bottom - size.Height) / 2; break;
                }
                return new Point(x, y);
            }
        }

        internal void CheckSizeChanged()
        {
            var size = RenderSize;
            if (size.Width == lastSize.Width && size.Height == lastSize.Height)
            {
                return;
            }
            var previous = lastSize;
            lastSize = size;
            var handler = SizeChanged;
            if (handler != null)
            {
                handler(this, new SizeChangedEventArgs(previous, size));
            }
        }

        internal override void RaiseLoaded()
        {
            var handler = Loaded;
            if (handler != null)
            {
                handler(this, new RoutedEventArgs());
            }
        }

        internal override void RaiseUnloaded()
        {
            lastSize = new Size();
            var handler = Unloaded;
            if (handler != null)
            {
                handler(this, new RoutedEventArgs());
            }
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    /// <summary>
    /// The app's window on the simulated 480 x 800 screen.
    /// </summary>
    public sealed class Window
    {
        private static readonly Window current = new Window();
        private UIElement content;

        public static Window Current { get { return current; } }

        /// <summary>
        /// Bounds is settable here, unlike Windows, where it is read-only, and setting it raises no
        /// layout pass.
        /// </summary>
        public Rect Bounds { get; set; } = new Rect(0, 0, 480, 800);

        public UIElement Content
        {
            get { return content; }
            set
            {
                var old = content;
                content = value;
                if (old != null)
                {
                    UIElement.GoDead(old);
                }
                if (value != null)
                {
                    UIElement.GoLive(value);
                    UIElement.LayoutPass(value);
                }
            }
        }

        /// <summary>
        /// A finger tap at a window point: the topmost element there, open popups first, gets
        /// Tapped, which bubbles to its parents until handled. Returns the element tapped.
        /// </summary>
        public UIElement Tap(Point point)
        {
            var area = new Rect(point.X, point.Y, 0.01, 0.01);
            var roots = Popup.OpenChildren.Concat(content != null ? new[] { content } : new UIElement[0]);
            foreach (var root in roots)
            {
                var target = VisualTreeHelper.FindElementsInHostCoordinates(area, root).FirstOrDefault();
                if (target != null)
                {
                    var args = new TappedRoutedEventArgs();
                    for (var element = target; element != null && !element.RaiseTapped(args); element = element.VisualParent)
                    {
                    }
                    return target;
                }
            }
            return null;
        }
    }

    public sealed class DispatcherTimer
    {
        private readonly Timer timer;
        private readonly object tickLock = new object();
        private TimeSpan interval;

        public DispatcherTimer()
        {
            // Ticks come from System.Threading.Timer on thread-pool threads, not on the UI thread
            // as in Windows, so handlers run concurrently with other code; tickLock only keeps two
            // ticks from overlapping.
            timer = new Timer(OnTimer);
        }

        public event EventHandler<object> Tick;

        public bool IsEnabled { get; private set; }

        public TimeSpan Interval
        {
            get { return interval; }
            set
            {
                interval = value;
                if (IsEnabled)
                {
                    Start();
                }
            }
        }

        public void Start()
        {
            IsEnabled = true;
            var period = interval > TimeSpan.Zero ? interval : TimeSpan.FromMilliseconds(1);
            timer.Change(period, period);
        }

        public void Stop()
        {
            IsEnabled = false;
            timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void OnTimer(object state)
        {
            lock (tickLock)
            {
                var handler = Tick;
                if (IsEnabled && handler != null)
                {
                    handler(this, null);
                }
            }
        }
    }

    public static class VisualStateManager
    {
        /// <summary>
        /// This always returns false and changes nothing, so no visual state is ever applied; in
        /// Windows it returns true and moves to the state when the control's template defines it.
        /// </summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            return false;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Loads the component's .xaml, embedded in its assembly under the URI's path, onto it.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlReader.LoadComponent(component, resourceLocator.AbsolutePath.TrimStart('/'));
        }
    }
}

namespace Windows.UI.Xaml.Input
{
    public sealed class TappedRoutedEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public delegate void TappedEventHandler(object sender, TappedRoutedEventArgs e);

    public sealed class PointerRoutedEventArgs : RoutedEventArgs
    {
    }

    public delegate void PointerEventHandler(object sender, PointerRoutedEventArgs e);
}
