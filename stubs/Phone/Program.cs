// Stand-in of the phone that runs PDIM: it does the phone's part and no more. It creates the app,
// raises Launching, opens the start page that the app's manifest names and prints each page that
// is shown; the user's taps come as commands from standard input, one a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Phone
{
    public static class Program
    {
        private static PDIM.App app;

        public static int Main()
        {
            string manifest = Path.Combine(AppContext.BaseDirectory, "WMAppManifest.xml");
            string startPage = (string)XDocument.Load(manifest).Descendants("DefaultTask").First().Attribute("NavigationPage");
            if (!Run(() =>
            {
                app = new PDIM.App();
                // Only Launching is raised when the app starts and only Closing when it ends. This
                // program never raises Activated or Deactivated, which the phone raises when the
                // user leaves the app and comes back.
                PhoneApplicationService.Current.RaiseLaunching();
                app.RootFrame.Navigate(new Uri(startPage, UriKind.Relative));
            }))
                return 1;
            Print();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 3);
                if (words[0] == "quit" || (words[0] == "back" && !app.RootFrame.CanGoBack))
                    break;
                if (words[0] == "")
                    continue;
                if (!Run(() => Execute(words)))
                    return 1;
                Print();
            }
            return Run(() => PhoneApplicationService.Current.RaiseClosing()) ? 0 : 1;
        }

        /// <summary>
        /// Runs what the user did; an exception that the app leaves unhandled ends it, as on a phone.
        /// </summary>
        private static bool Run(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception exception)
            {
                if (app != null && app.RaiseUnhandledException(exception))
                    return true;
                Console.WriteLine("The app closed on an unhandled exception: " + exception);
                return false;
            }
        }

        private static void Execute(string[] words)
        {
            string argument = words.Length > 1 ? words[1] : "";
            PhoneApplicationPage page = app.RootFrame.Content;
            switch (words[0])
            {
                case "tap":
                    // A tap raises only Click. The phone also raises the press, release and Tap
                    // events that lead up to it.
                    Find<Button>(argument).RaiseClick();
                    break;
                case "type":
                    TextBox box = Find<TextBox>(argument);
                    // The whole text is set at once and only LostFocus follows. On the phone each
                    // key press changes Text and raises TextChanged, which the stub TextBox does
                    // not have.
                    box.Text = words.Length > 2 ? words[2] : "";
                    box.RaiseLostFocus();
                    break;
                case "select":
                    // Setting SelectedIndex stands in for tapping an item. If N is missing or is
                    // not a number, int.Parse throws, and Run passes that to the app's
                    // UnhandledException like any exception the app raises.
                    Find<ListBox>(argument).SelectedIndex = int.Parse(words[2]);
                    break;
                case "bar":
                case "menu":
                    string text = string.Join(" ", words.Skip(1));
                    IEnumerable<ApplicationBarMenuItem> items = page.ApplicationBar == null ? Enumerable.Empty<ApplicationBarMenuItem>()
                        : words[0] == "bar" ? page.ApplicationBar.Buttons : page.ApplicationBar.MenuItems;
                    ApplicationBarMenuItem item = items.FirstOrDefault(i => i.Text == text);
                    if (item == null)
                        Console.WriteLine("No " + words[0] + " item " + text);
                    else
                        item.RaiseClick();
                    break;
                case "back":
                    app.RootFrame.GoBack();
                    break;
                default:
                    Console.WriteLine("Commands: tap NAME, type NAME TEXT, select NAME N, bar TEXT, menu TEXT, back, quit");
                    break;
            }
        }

        private static T Find<T>(string name) where T : FrameworkElement
        {
            T found = Visible(app.RootFrame.Content).OfType<T>().FirstOrDefault(e => e.Name == name);
            if (found == null)
                throw new ArgumentException("No visible " + typeof(T).Name + " " + name + " on this page");
            return found;
        }

        /// <summary>
        /// The page's elements that show, in the order of the page: collapsed ones and all that
        /// they hold are left out.
        /// </summary>
        private static IEnumerable<UIElement> Visible(object element)
        {
            var uiElement = element as UIElement;
            if (uiElement == null || uiElement.Visibility == Visibility.Collapsed)
                yield break;
            yield return uiElement;
            IEnumerable<object> children =
                element is PhoneApplicationPage page ? new object[] { page.Content }
                : element is Panel panel ? panel.Children
                : element is Border border ? new object[] { border.Child }
                : element is ContentControl contentControl ? new[] { contentControl.Content }
                : element is ItemsControl itemsControl ? itemsControl.Items
                : Enumerable.Empty<object>();
            foreach (object child in children)
                foreach (UIElement descendant in Visible(child))
                    yield return descendant;
        }

        private static void Print()
        {
            PhoneApplicationPage page = app.RootFrame.Content;
            Console.WriteLine("== " + page.GetType().FullName +
                string.Concat(page.NavigationContext.QueryString.Select((pair, i) => (i == 0 ? "?" : "&") + pair.Key + "=" + pair.Value)));
            int index = 0;
            foreach (UIElement element in Visible(page))
            {
                if (element is ListBoxItem listBoxItem)
                    Console.WriteLine("  item " + index++ + ": " + listBoxItem.Content);
                else if (element is ListBox)
                    index = 0;
                var named = element as FrameworkElement;
                if (named == null || string.IsNullOrEmpty(named.Name))
                    continue;
                if (element is TextBlock textBlock)
                    Console.WriteLine("  " + textBlock.Name + ": " + textBlock.Text);
                else if (element is TextBox textBox)
                    Console.WriteLine("  " + textBox.Name + " [" + textBox.Text + "]");
                else if (element is Button button)
                    Console.WriteLine("  " + button.Name + " (" + button.Content + ")");
            }
            if (page.ApplicationBar != null)
            {
                Console.WriteLine("  bar: " + string.Join(" | ", page.ApplicationBar.Buttons.Select(b => b.Text)));
                if (page.ApplicationBar.MenuItems.Count > 0)
                    Console.WriteLine("  menu: " + string.Join(" | ", page.ApplicationBar.MenuItems.Select(m => m.Text)));
            }
        }
    }
}
