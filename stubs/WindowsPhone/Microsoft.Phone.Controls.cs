// Stand-in of the phone's Microsoft.Phone.Controls and of the phone toolkit's WrapPanel and
// TimePicker: the frame that shows PDIM's pages, the page itself, and the toolkit controls that
// the pages hold.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : FrameworkElement
    {
        public UIElement Content { get; set; }

        public ApplicationBar ApplicationBar { get; set; }

        public NavigationService NavigationService { get; internal set; }

        public NavigationContext NavigationContext { get; internal set; }
    }

    public class PhoneApplicationFrame : UIElement
    {
        private readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();
        private readonly NavigationService navigationService;

        public PhoneApplicationFrame()
        {
            navigationService = new NavigationService(this);
        }

        public PhoneApplicationPage Content { get; private set; }

        public bool CanGoBack
        {
            get { return backStack.Count > 0; }
        }

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        /// <summary>
        /// Opens a new instance of the page whose XAML file the URI names, as in
        /// "//Price.xaml?time=20261213", with the URI's query in its NavigationContext.
        /// </summary>
        public void Navigate(Uri source)
        {
            // In this stub, navigation is complete before Navigate returns, and Navigate returns
            // nothing. The phone's frame navigates asynchronously, and its Navigate returns a
            // bool.
            string[] parts = source.OriginalString.Split(new[] { '?' }, 2);
            PhoneApplicationPage page = CreatePage(parts[0].TrimStart('/'));
            if (page == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                return;
            }
            var query = new Dictionary<string, string>();
            if (parts.Length > 1)
            {
                foreach (string pair in parts[1].Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] keyValue = pair.Split(new[] { '=' }, 2);
                    query[Uri.UnescapeDataString(keyValue[0])] = keyValue.Length > 1 ? Uri.UnescapeDataString(keyValue[1]) : "";
                }
            }
            page.NavigationContext = new NavigationContext(query);
            page.NavigationService = navigationService;
            if (Content != null)
                backStack.Push(Content);
            Show(page);
        }

        public void GoBack()
        {
            Show(backStack.Pop());
        }

        private void Show(PhoneApplicationPage page)
        {
            Content = page;
            Navigated?.Invoke(this, new NavigationEventArgs());
            page.RaiseLoaded();
        }

        private static PhoneApplicationPage CreatePage(string fileName)
        {
            Assembly assembly = Application.Current.GetType().Assembly;
            string resource = assembly.GetManifestResourceNames()
                .FirstOrDefault(name => name == fileName || name.EndsWith("/" + fileName, StringComparison.Ordinal));
            if (resource == null)
                return null;
            string className;
            using (Stream stream = assembly.GetManifestResourceStream(resource))
            {
                className = (string)XDocument.Load(stream).Root.Attribute(XamlLoader.XamlNamespace + "Class");
            }
            Type type = className == null ? null : assembly.GetType(className);
            if (type == null || !typeof(PhoneApplicationPage).IsAssignableFrom(type))
                return null;
            return (PhoneApplicationPage)Activator.CreateInstance(type);
        }
    }

    public class WrapPanel : Panel
    {
    }

    /// <summary>
    /// This class is empty here. The toolkit's TimePicker has a Value property and raises
    /// ValueChanged.
    /// </summary>
    public class TimePicker : Control
    {
    }
}
