// Stand-in of the Windows Phone runtime's XAML parser, behind Application.LoadComponent: it builds
// the stand-in's elements from a page's XAML and wires their events to the page's handlers.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace System.Windows
{
    internal static class XamlLoader
    {
        internal static readonly XNamespace XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly XNamespace PresentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Sets target's attributes from element and adds its children. root is the object that
        /// the XAML's x:Class names: it holds the handlers and the names.
        /// </summary>
        internal static void Fill(object root, object target, XElement element)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                XName name = attribute.Name;
                if (name == XamlNamespace + "Name")
                {
                    target.GetType().GetProperty("Name")?.SetValue(target, attribute.Value);
                    (root as FrameworkElement)?.RegisterName(attribute.Value, target);
                }
                else if (name.Namespace == XNamespace.None && !name.LocalName.Contains("."))
                {
                    // Attributes with a dot in their name, such as Grid.Row, never reach this call
                    // and are dropped. The phone's parser sets these attached properties.
                    SetMember(root, target, name.LocalName, attribute.Value);
                }
            }
            foreach (XElement child in element.Elements())
            {
                int dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    AddContent(target, Create(root, child));
                    continue;
                }
                // A property element, as X.Resources or ApplicationBar.MenuItems; one that the
                // stand-in type has no member for only lays out, as Grid.RowDefinitions.
                PropertyInfo property = target.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1));
                if (property == null)
                    continue;
                object value = property.GetValue(target);
                foreach (XElement item in child.Elements())
                {
                    object created = Create(root, item);
                    if (value is IDictionary dictionary)
                        dictionary.Add((string)item.Attribute(XamlNamespace + "Key"), created);
                    else if (value is IList list)
                        list.Add(created);
                    else
                        property.SetValue(target, created);
                }
            }
        }

        private static object Create(object root, XElement element)
        {
            // A fixed rule maps types from the presentation namespace: Style goes to
            // System.Windows and every other element to System.Windows.Controls. The phone's
            // parser also resolves elements of that namespace in other CLR namespaces, such as
            // System.Windows.Shapes.
            string typeName = element.Name.NamespaceName == PresentationNamespace.NamespaceName
                ? (element.Name.LocalName == "Style" ? "System.Windows." : "System.Windows.Controls.") + element.Name.LocalName
                : element.Name.NamespaceName.Replace("clr-namespace:", "").Split(';')[0] + "." + element.Name.LocalName;
            Type type = typeof(XamlLoader).Assembly.GetType(typeName) ?? root.GetType().Assembly.GetType(typeName);
            // The phone's parser reports a XAML error like this one, or a missing handler, as a
            // XamlParseException. This stub throws InvalidOperationException instead.
            if (type == null)
                throw new InvalidOperationException("Unknown XAML element " + element.Name);
            object created = Activator.CreateInstance(type);
            Fill(root, created, element);
            return created;
        }

        private static void SetMember(object root, object target, string name, string text)
        {
            EventInfo eventInfo = target.GetType().GetEvent(name);
            if (eventInfo != null)
            {
                MethodInfo handler = root.GetType().GetMethod(text, Members);
                if (handler == null)
                    throw new InvalidOperationException(root.GetType() + " has no handler " + text + " for " + name);
                eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, root, handler));
                return;
            }
            // Only plain text, numbers and Visibility are read; markup extensions such as
            // {StaticResource …} and layout types such as Thickness only lay out or theme.
            PropertyInfo property = target.GetType().GetProperty(name);
            if (property == null || !property.CanWrite || text.StartsWith("{"))
                return;
            if (property.PropertyType == typeof(string) || property.PropertyType == typeof(object))
                property.SetValue(target, text);
            else if (property.PropertyType == typeof(double))
                property.SetValue(target, double.Parse(text, CultureInfo.InvariantCulture));
            else if (property.PropertyType == typeof(Visibility))
                property.SetValue(target, Enum.Parse(typeof(Visibility), text));
        }

        private static void AddContent(object parent, object child)
        {
            if (parent is Panel panel)
                panel.Children.Add((UIElement)child);
            else if (parent is Border border)
                border.Child = (UIElement)child;
            else if (parent is ContentControl contentControl)
                contentControl.Content = child;
            else if (parent is ItemsControl itemsControl)
                itemsControl.Items.Add(child);
            else if (parent is PhoneApplicationPage page)
                page.Content = (UIElement)child;
            else if (parent is ApplicationBar applicationBar)
                applicationBar.Buttons.Add((ApplicationBarIconButton)child);
            else
                throw new InvalidOperationException(parent.GetType() + " holds no " + child.GetType());
        }
    }
}
