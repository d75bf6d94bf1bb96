// Stand-in of the Windows Phone runtime's System.Windows.Navigation: what PDIM's pages use to move
// between pages and to read their query.
using System;
using System.Collections.Generic;
using Microsoft.Phone.Controls;

namespace System.Windows.Navigation
{
    public sealed class NavigationService
    {
        private readonly PhoneApplicationFrame frame;

        internal NavigationService(PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public void Navigate(Uri source)
        {
            frame.Navigate(source);
        }
    }

    public sealed class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> queryString)
        {
            QueryString = queryString;
        }

        public IDictionary<string, string> QueryString { get; private set; }
    }

    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
    }
}
