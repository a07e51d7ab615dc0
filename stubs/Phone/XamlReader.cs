// Stand-in for the XAML loader of Silverlight for Windows Phone: builds a page (or the app) from
// its XAML file, embedded in the app's assembly under its file name. One element a tag; attributes
// set the matching properties, x:Name'd elements go into the page's fields, and events are wired
// to the page's methods. A binding takes its value from an application resource by the binding's
// path. Theme resources, attached and layout-only attributes are passed over.
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;

namespace PhoneStandIn
{
    public static class XamlReader
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public static void Load(object root, string file)
        {
            Fill(root, root, Read(root.GetType().Assembly, file));
        }

        internal static string ClassOf(Assembly assembly, string file)
        {
            return Read(assembly, file)?.Attribute(X + "Class")?.Value;
        }

        static XElement Read(Assembly assembly, string file)
        {
            using var stream = assembly.GetManifestResourceStream(file);
            return stream == null ? null : XDocument.Load(stream).Root;
        }

        static void Fill(object root, object target, XElement element)
        {
            var type = target.GetType();
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = attribute.Name.LocalName, value = attribute.Value;
                if (attribute.Name == X + "Name")
                {
                    type.GetProperty("Name")?.SetValue(target, value);
                    root.GetType().GetField(value, All)?.SetValue(root, target);
                }
                else if (Regex.Match(value, @"^\{Binding Path=([\w.]+), Source=\{StaticResource (\w+)\}\}$") is { Success: true } binding)
                {
                    // The bound value is read once, when the element is built. A Silverlight
                    // binding would also take up later changes that the source announces.
                    var source = Application.Current.Resources[binding.Groups[2].Value];
                    foreach (var part in binding.Groups[1].Value.Split('.'))
                        source = source.GetType().GetProperty(part).GetValue(source);
                    type.GetProperty(name).SetValue(target, source);
                }
                else if (attribute.Name.Namespace == X || name.Contains('.') || value.StartsWith("{")) { }
                else if (type.GetEvent(name) is EventInfo e)
                {
                    var handler = root.GetType().GetMethod(value, All)
                        ?? throw new MissingMethodException(root.GetType().Name, value);
                    e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, root, handler));
                }
                else if (type.GetProperty(name) is PropertyInfo p && p.CanWrite && Convert(value, p.PropertyType) is object v)
                    p.SetValue(target, v);
            }
            foreach (var child in element.Elements())
            {
                var name = child.Name.LocalName;
                if (name.Contains('.'))
                {
                    var property = type.GetProperty(name.Substring(name.IndexOf('.') + 1));
                    var items = child.Elements().Select(c => Build(root, c));
                    switch (property.GetValue(target))
                    {
                        case IDictionary resources:
                            foreach (var item in child.Elements()) resources.Add(item.Attribute(X + "Key").Value, Build(root, item));
                            break;
                        case IList list: foreach (var item in items) list.Add(item); break;
                        default: property.SetValue(target, items.Single()); break;
                    }
                }
                else Add(target, Build(root, child));
            }
        }

        static object Build(object root, XElement element)
        {
            var name = element.Name;
            var type = name.NamespaceName.StartsWith("clr-namespace:") && !name.NamespaceName.Contains(';')
                ? root.GetType().Assembly.GetType(name.NamespaceName.Substring("clr-namespace:".Length) + "." + name.LocalName)
                : typeof(XamlReader).Assembly.GetTypes().Single(t => t.Name == name.LocalName && t.IsPublic);
            var target = Activator.CreateInstance(type);
            Fill(root, target, element);
            return target;
        }

        static void Add(object parent, object child)
        {
            switch (parent)
            {
                case Panel panel: panel.Children.Add((UIElement)child); break;
                case Popup popup: popup.Child = (UIElement)child; break;
                case ContentControl control: control.Content = child; break;
                case Microsoft.Phone.Shell.IApplicationBar bar: bar.Buttons.Add(child); break;
            }
        }

        static object Convert(string value, Type type)
        {
            if (type == typeof(string) || type == typeof(object)) return value;
            if (type.IsEnum) return Enum.TryParse(type, value, out var e) ? e : null;
            if (type == typeof(Uri)) return new Uri(value, UriKind.RelativeOrAbsolute);
            if (type == typeof(double)) return double.TryParse(value, System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : null;
            if (type == typeof(bool)) return bool.TryParse(value, out var b) ? b : null;
            // Thickness, Brush and every other type without a case here give null, so attributes
            // such as Margin="0,10,0,0" are dropped. Silverlight turns such strings into values
            // through its type converters.
            return null;
        }
    }
}
