/*
 * Runs PDIM the way the phone's side does and reads back what it shows and what it stores. The
 * constructor deletes the files named by Price.myclassfileName and Price.standrdfileName, sends
 * the console to a buffer, creates App and raises Launching. Each action and read then works on
 * whatever page RootFrame shows at that moment. Dispose restores the console and leaves the files
 * in place.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

// The tests share the console, which MessageBox writes to, and the isolated store.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PDIM.Tests
{
    /// <summary>
    /// Drives PDIM as the phone does, through App and its RootFrame, on an empty store; reads the
    /// page, the MessageBox lines and the XML files in isolated storage.
    /// </summary>
    internal sealed class AppDriver : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        /// <summary>
        /// This is the writer in use before the driver started. Dispose puts it back; without that,
        /// later tests would keep writing into this driver's buffer.
        /// </summary>
        private readonly TextWriter console = Console.Out;

        public AppDriver()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                foreach (string file in new[] { Price.myclassfileName, Price.standrdfileName })
                {
                    if (store.FileExists(file))
                        store.DeleteFile(file);
                }
            }
            // The console is redirected before App is built, so a MessageBox shown during start-up
            // or Launching is captured too.
            Console.SetOut(output);
            App = new App();
            PhoneApplicationService.Current.RaiseLaunching();
        }

        public App App { get; private set; }

        public PhoneApplicationPage Page
        {
            get { return App.RootFrame.Content; }
        }

        public string[] Messages
        {
            // Each MessageBox.Show writes one line, so each message gives one entry unless its
            // text holds line breaks. Empty lines are dropped.
            get { return output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries); }
        }

        public void Open(string uri)
        {
            App.RootFrame.Navigate(new Uri(uri, UriKind.Relative));
        }

        public void Back()
        {
            App.RootFrame.GoBack();
        }

        public string Query(string key)
        {
            // This throws KeyNotFoundException when the page's URI had no such key, because the
            // frame fills the query into a Dictionary.
            return Page.NavigationContext.QueryString[key];
        }

        public T Find<T>(string name)
        {
            // A name the page's XAML does not define gives null for a reference type, so Tap then
            // fails with a NullReferenceException.
            return (T)Page.FindName(name);
        }

        public string Text(string name)
        {
            object element = Page.FindName(name);
            // An element that is neither a TextBox nor a TextBlock throws InvalidCastException.
            return element is TextBox ? ((TextBox)element).Text : ((TextBlock)element).Text;
        }

        public string[] Texts(params string[] names)
        {
            return names.Select(Text).ToArray();
        }

        /// <summary>
        /// Types into a box, then leaves it, so that the box loses focus.
        /// </summary>
        public void Type(string name, string text)
        {
            TextBox box = Find<TextBox>(name);
            box.Text = text;
            box.RaiseLostFocus();
        }

        public void Tap(string name)
        {
            Find<Button>(name).RaiseClick();
        }

        public void Bar(string text)
        {
            // Single throws unless exactly one button has this text. A page without an application
            // bar gives a NullReferenceException.
            Page.ApplicationBar.Buttons.Single(button => button.Text == text).RaiseClick();
        }

        public void Menu(string text)
        {
            Page.ApplicationBar.MenuItems.Single(item => item.Text == text).RaiseClick();
        }

        public static XElement[] Records(string file)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(file, FileMode.Open, store))
            {
                // FileMode.Open throws if nothing has saved the file since the constructor deleted
                // it. Only the root's project elements are returned.
                return XDocument.Load(stream).Root.Elements("project").ToArray();
            }
        }

        public static string[] Values(XElement record, params string[] attributes)
        {
            // A missing attribute gives null in its place, so the result has one entry per
            // requested name, in the same order.
            return attributes.Select(name => (string)record.Attribute(name)).ToArray();
        }

        public void Dispose()
        {
            Console.SetOut(console);
        }
    }
}
