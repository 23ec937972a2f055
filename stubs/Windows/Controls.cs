// Stand-in for the Windows Runtime XAML controls: panels, borders, text, images, shapes, popups,
// pages and templated controls, each with the children and hit area the plain layout needs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml.Controls
{
    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement owner;

        internal UIElementCollection(UIElement owner) { this.owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            owner.ReplaceChild(null, item);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            owner.ReplaceChild(item, null);
        }

        protected override void ClearItems()
        {
            var old = this.ToList();
            base.ClearItems();
            foreach (var item in old)
            {
                owner.ReplaceChild(item, null);
            }
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }

        public Brush Background { get; set; }
        public UIElementCollection Children { get; private set; }

        internal override IEnumerable<UIElement> VisualChildren { get { return Children; } }
        internal override bool HasHitArea { get { return Background != null; } }
    }

    /// <summary>
    /// Only the Row and Column attached properties are kept; there are no RowDefinitions or
    /// ColumnDefinitions, which a Windows Runtime Grid has for dividing itself into cells.
    /// </summary>
    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), new PropertyMetadata(0));
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid), new PropertyMetadata(0));
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty ZIndexProperty = DependencyProperty.RegisterAttached("ZIndex", typeof(int), typeof(Canvas), new PropertyMetadata(0));
    }

    public class Border : FrameworkElement
    {
        private UIElement child;

        public Brush Background { get; set; }
        public Thickness BorderThickness { get; set; }

        public UIElement Child
        {
            get { return child; }
            set
            {
                var old = child;
                child = value;
                ReplaceChild(old, value);
            }
        }

        internal override IEnumerable<UIElement> VisualChildren { get { return child != null ? new[] { child } : new UIElement[0]; } }
        internal override bool HasHitArea { get { return Background != null; } }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = string.Empty;
        public Brush Foreground { get; set; }

        internal override bool HasHitArea { get { return !string.IsNullOrEmpty(Text); } }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }

        internal override bool HasHitArea { get { return Source != null; } }
    }

    /// <summary>
    /// A control takes its template from the Style in Themes/Generic.xaml of the assembly that
    /// declares its DefaultStyleKey, before it is loaded.
    /// </summary>
    public class Control : FrameworkElement
    {
        private UIElement templateRoot;
        private Dictionary<string, object> templateNames;

        public ControlTemplate Template { get; set; }

        protected object DefaultStyleKey { get; set; }

        internal override IEnumerable<UIElement> VisualChildren { get { return templateRoot != null ? new[] { templateRoot } : new UIElement[0]; } }

        protected virtual void OnApplyTemplate()
        {
        }

        protected DependencyObject GetTemplateChild(string childName)
        {
            object found = null;
            if (templateNames != null)
            {
                templateNames.TryGetValue(childName, out found);
            }
            return found as DependencyObject;
        }

        /// <summary>
        /// Once a template root exists this returns at once, so a Template set later is never
        /// applied, unlike Windows Runtime XAML, which applies a changed template again.
        /// </summary>
        internal override void OnGoingLive()
        {
            if (templateRoot != null)
            {
                return;
            }
            var styleKey = DefaultStyleKey as Type;
            if (Template == null && styleKey != null)
            {
                XamlReader.ApplyStyle(this, styleKey);
            }
            if (Template == null)
            {
                return;
            }
            templateNames = new Dictionary<string, object>();
            templateRoot = Template.LoadContent(templateNames);
            templateRoot.VisualParent = this;
            OnApplyTemplate();
        }
    }

    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get { return content; }
            set
            {
                var old = content;
                content = value;
                ReplaceChild(old as UIElement, value as UIElement);
            }
        }

        /// <summary>
        /// Content that is a UIElement becomes a visual child beside the template root, not inside
        /// a ContentPresenter as in Windows Runtime XAML; content of any other type, such as a
        /// string, is not shown at all.
        /// </summary>
        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return base.VisualChildren.Concat(content is UIElement ? new[] { (UIElement)content } : new UIElement[0]); }
        }
    }

    public class Frame : ContentControl
    {
    }

    public class UserControl : Control
    {
        private UIElement content;

        public UIElement Content
        {
            get { return content; }
            set
            {
                var old = content;
                content = value;
                ReplaceChild(old, value);
            }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return base.VisualChildren.Concat(content != null ? new[] { content } : new UIElement[0]); }
        }
    }

    public class Page : UserControl
    {
    }

    /// <summary>
    /// Holds the parts of a template as XAML until a control instantiates it.
    /// </summary>
    public sealed class ControlTemplate
    {
        internal global::System.Xml.Linq.XElement Content { get; set; }
        internal global::System.Reflection.Assembly Assembly { get; set; }
        public Type TargetType { get; set; }

        internal UIElement LoadContent(Dictionary<string, object> names)
        {
            return (UIElement)XamlReader.Create(Content, new XamlReader.Context { Assembly = Assembly, Names = names });
        }
    }
}

namespace Windows.UI.Xaml
{
    public sealed class Setter
    {
        public string Property { get; set; }
        public object Value { get; set; }
    }

    public sealed class Style
    {
        public Type TargetType { get; set; }
        public List<Setter> Setters { get; } = new List<Setter>();
    }
}

namespace Windows.UI.Xaml.Controls.Primitives
{
    /// <summary>
    /// Opening a popup places its child over the window and loads it.
    /// </summary>
    public sealed class Popup : FrameworkElement
    {
        private static readonly List<UIElement> openChildren = new List<UIElement>();
        private UIElement child;
        private bool isOpen;

        /// <summary>
        /// Children of open popups, the last opened first.
        /// </summary>
        internal static List<UIElement> OpenChildren
        {
            get
            {
                lock (openChildren)
                {
                    return openChildren.AsEnumerable().Reverse().ToList();
                }
            }
        }

        public UIElement Child
        {
            get { return child; }
            set
            {
                var wasOpen = isOpen;
                IsOpen = false;
                child = value;
                IsOpen = wasOpen;
            }
        }

        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                if (isOpen == value)
                {
                    return;
                }
                isOpen = value;
                if (child == null)
                {
                    return;
                }
                if (value)
                {
                    lock (openChildren)
                    {
                        openChildren.Add(child);
                    }
                    GoLive(child);
                    LayoutPass(child);
                }
                else
                {
                    lock (openChildren)
                    {
                        openChildren.Remove(child);
                    }
                    GoDead(child);
                }
            }
        }
    }
}

namespace Windows.UI.Xaml.Shapes
{
    public class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }

        /// <summary>
        /// Only Fill gives a hit area here; Windows Runtime shapes are also hit on their Stroke,
        /// which this stub does not have.
        /// </summary>
        internal override bool HasHitArea { get { return Fill != null; } }
    }

    public sealed class Rectangle : Shape
    {
    }
}
