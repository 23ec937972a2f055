// Stand-in for the Windows Runtime XAML parser: reads the project's own .xaml files, embedded in
// their assembly, into the stand-in's elements. Elements by type name, x:Name, attribute values
// converted to the property's type, event attributes bound to the root's methods, property
// elements, Resources, Style/Setter/ControlTemplate. No bindings, no visual states.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml
{
    internal static class XamlReader
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static readonly Dictionary<string, Type> frameworkTypes = typeof(XamlReader).Assembly.GetTypes()
            .Where(t => t.IsPublic && t.Namespace != null && t.Namespace.StartsWith("Windows.UI.Xaml"))
            .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

        private static readonly Dictionary<Assembly, ResourceDictionary> themes = new Dictionary<Assembly, ResourceDictionary>();

        internal sealed class Context
        {
            public Assembly Assembly;
            public Dictionary<string, object> Names;
            public object Root;
        }

        public static void LoadComponent(object component, string resourceName)
        {
            var names = new Dictionary<string, object>();
            var context = new Context { Assembly = component.GetType().Assembly, Names = names, Root = component };
            Apply(component, Load(context.Assembly, resourceName).Root, context);
            var framework = component as FrameworkElement;
            if (framework != null)
            {
                framework.NameScope = names;
            }
        }

        /// <summary>
        /// Takes the Template setter, and any other, of the Style for the control's type in
        /// Themes/Generic.xaml.
        /// </summary>
        public static void ApplyStyle(Control control, Type styleKey)
        {
            ResourceDictionary theme;
            lock (themes)
            {
                if (!themes.TryGetValue(styleKey.Assembly, out theme))
                {
                    theme = new ResourceDictionary();
                    var context = new Context { Assembly = styleKey.Assembly, Names = new Dictionary<string, object>() };
                    var document = Load(styleKey.Assembly, "Themes/Generic.xaml");
                    if (document != null)
                    {
                        Apply(theme, document.Root, context);
                    }
                    themes[styleKey.Assembly] = theme;
                }
            }
            object found;
            var style = theme.TryGetValue(styleKey, out found) ? (Style)found : null;
            if (style == null)
            {
                return;
            }
            foreach (var setter in style.Setters)
            {
                var property = control.GetType().GetProperty(setter.Property);
                var text = setter.Value as string;
                property.SetValue(control, text != null ? Convert(text, property.PropertyType, null, null) : setter.Value);
            }
        }

        private static XDocument Load(Assembly assembly, string resourceName)
        {
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                return stream == null ? null : XDocument.Load(stream);
            }
        }

        public static object Create(XElement element, Context context)
        {
            var type = ResolveType(element.Name, context);
            if (type == typeof(ControlTemplate))
            {
                return new ControlTemplate { Content = element.Elements().First(), Assembly = context.Assembly };
            }
            var instance = Activator.CreateInstance(type);
            Apply(instance, element, context);
            return instance;
        }

        private static Type ResolveType(XName name, Context context)
        {
            var ns = name.NamespaceName;
            if (ns.StartsWith("using:"))
            {
                return context.Assembly.GetType(ns.Substring("using:".Length) + "." + name.LocalName, true);
            }
            return frameworkTypes[name.LocalName];
        }

        private static void Apply(object instance, XElement element, Context context)
        {
            var type = instance.GetType();
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                var name = attribute.Name.LocalName;
                if (attribute.Name.NamespaceName == XamlNamespace)
                {
                    // An x:Key value is entered in the same name scope as x:Name, so FindName also
                    // finds keyed resources here, which it does not in Windows.
                    if (name == "Name" || name == "Key")
                    {
                        context.Names[attribute.Value] = instance;
                        var framework = instance as FrameworkElement;
                        if (framework != null && name == "Name")
                        {
                            framework.Name = attribute.Value;
                        }
                    }
                    continue;
                }
                if (name.Contains('.'))
                {
                    var parts = name.Split('.');
                    var owner = frameworkTypes[parts[0]];
                    var dp = (DependencyProperty)owner.GetField(parts[1] + "Property").GetValue(null);
                    ((DependencyObject)instance).SetValue(dp, Convert(attribute.Value, dp.PropertyType, element, context));
                    continue;
                }
                var eventInfo = type.GetEvent(name);
                if (eventInfo != null)
                {
                    var handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, context.Root, attribute.Value);
                    eventInfo.AddEventHandler(instance, handler);
                    continue;
                }
                var property = type.GetProperty(name);
                property.SetValue(instance, Convert(attribute.Value, property.PropertyType, element, context));
            }
            foreach (var child in element.Elements())
            {
                if (child.Name.LocalName.Contains('.'))
                {
                    var property = type.GetProperty(child.Name.LocalName.Split('.')[1]);
                    var dictionary = property.GetValue(instance) as ResourceDictionary;
                    foreach (var valueElement in child.Elements())
                    {
                        var value = Create(valueElement, context);
                        if (dictionary != null)
                        {
                            AddContent(dictionary, value, valueElement, context);
                        }
                        else
                        {
                            property.SetValue(instance, value);
                        }
                    }
                    continue;
                }
                AddContent(instance, Create(child, context), child, context);
            }
        }

        private static void AddContent(object instance, object content, XElement element, Context context)
        {
            if (instance is Panel)
            {
                ((Panel)instance).Children.Add((UIElement)content);
            }
            else if (instance is Border)
            {
                ((Border)instance).Child = (UIElement)content;
            }
            else if (instance is UserControl)
            {
                ((UserControl)instance).Content = (UIElement)content;
            }
            else if (instance is ContentControl)
            {
                ((ContentControl)instance).Content = content;
            }
            else if (instance is Controls.Primitives.Popup)
            {
                ((Controls.Primitives.Popup)instance).Child = (UIElement)content;
            }
            else if (instance is Style)
            {
                ((Style)instance).Setters.Add((Setter)content);
            }
            else if (instance is Media.Animation.Storyboard)
            {
                ((Media.Animation.Storyboard)instance).Children.Add((Media.Animation.Timeline)content);
            }
            else if (instance is ResourceDictionary)
            {
                var key = element.Attribute(XName.Get("Key", XamlNamespace)) ?? element.Attribute(XName.Get("Name", XamlNamespace));
                ((ResourceDictionary)instance)[key != null ? (object)key.Value : ((Style)content).TargetType] = content;
            }
        }

        /// <summary>
        /// Markup extensions such as {StaticResource} or {Binding} are not interpreted: a string or
        /// object property receives the braced text as is, and any other type fails to parse it,
        /// where Windows resolves them.
        /// </summary>
        public static object Convert(string text, Type type, XElement scope, Context context)
        {
            var invariant = CultureInfo.InvariantCulture;
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (type == typeof(double))
            {
                return text == "Auto" ? double.NaN : double.Parse(text, invariant);
            }
            if (type == typeof(int))
            {
                return int.Parse(text, invariant);
            }
            if (type == typeof(bool))
            {
                return bool.Parse(text);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(Type))
            {
                var parts = text.Split(':');
                var name = parts.Length == 2 ? scope.GetNamespaceOfPrefix(parts[0]) + parts[1] : scope.GetDefaultNamespace() + text;
                return ResolveType(name, context);
            }
            if (typeof(Brush).IsAssignableFrom(type))
            {
                if (text.StartsWith("#"))
                {
                    var argb = uint.Parse(text.Substring(1), NumberStyles.HexNumber, invariant);
                    return new SolidColorBrush(Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb));
                }
                return new SolidColorBrush((Color)typeof(Colors).GetProperty(text).GetValue(null));
            }
            var numbers = text.Split(',').Select(n => double.Parse(n, invariant)).ToArray();
            if (type == typeof(Thickness))
            {
                return numbers.Length == 1 ? new Thickness(numbers[0])
                    : numbers.Length == 2 ? new Thickness(numbers[0], numbers[1], numbers[0], numbers[1])
                    : new Thickness(numbers[0], numbers[1], numbers[2], numbers[3]);
            }
            if (type == typeof(Point))
            {
                return new Point(numbers[0], numbers[1]);
            }
            throw new NotSupportedException("No conversion from text to " + type.Name);
        }
    }
}
