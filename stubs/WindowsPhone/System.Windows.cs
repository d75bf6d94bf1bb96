// Stand-in of the Windows Phone runtime's System.Windows: the types and members that PDIM uses,
// plus what the phone's side needs to raise events. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Interop;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }

        public Application()
        {
            Current = this;
        }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public UIElement RootVisual { get; set; }

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Fills component from the XAML that the app's assembly embeds under the URI's path, as
        /// in "/PDIM;component/CalendarControl/Calender.xaml".
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString;
            path = path.Substring(path.IndexOf(";component/", StringComparison.Ordinal) + ";component/".Length);
            using (Stream stream = component.GetType().Assembly.GetManifestResourceStream(path))
            {
                if (stream == null)
                    throw new InvalidOperationException("No XAML resource " + resourceLocator);
                XamlLoader.Fill(component, component, XDocument.Load(stream).Root);
            }
        }

        /// <summary>
        /// The phone's side: hands an exception that an event handler left unhandled to
        /// UnhandledException, and tells whether the app handled it.
        /// </summary>
        public bool RaiseUnhandledException(Exception exception)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(exception);
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exceptionObject)
        {
            ExceptionObject = exceptionObject;
        }

        public Exception ExceptionObject { get; private set; }

        public bool Handled { get; set; }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class UIElement
    {
        public Visibility Visibility { get; set; }

        public event EventHandler<RoutedEventArgs> LostFocus;

        /// <summary>
        /// Nothing is drawn, so there is no layout to update.
        /// </summary>
        public void UpdateLayout()
        {
        }

        public void RaiseLostFocus()
        {
            LostFocus?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class FrameworkElement : UIElement
    {
        private readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public string Name { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public Thickness Margin { get; set; }

        public object Tag { get; set; }

        public Style Style { get; set; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public event EventHandler<RoutedEventArgs> Loaded;

        /// <summary>
        /// Finds an element that this element's XAML names with x:Name.
        /// </summary>
        public object FindName(string name)
        {
            object element;
            return names.TryGetValue(name, out element) ? element : null;
        }

        internal void RegisterName(string name, object element)
        {
            names[name] = element;
        }

        public void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class Style
    {
    }

    /// <summary>
    /// Lays out only; nothing is drawn, so the values are not kept.
    /// </summary>
    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom)
        {
        }
    }

    /// <summary>
    /// Lays out only; nothing is drawn, so the value is not kept.
    /// </summary>
    public struct CornerRadius
    {
        public CornerRadius(double uniformRadius)
        {
        }
    }

    public static class MessageBox
    {
        /// <summary>
        /// The phone's dialog with only OK: its text goes to standard output as one line.
        /// </summary>
        public static void Show(string messageBoxText)
        {
            Console.WriteLine(messageBoxText);
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}
