// Stand-in of the phone's Microsoft.Phone.Shell: the app's lifetime service and the page's
// application bar, plus what the phone's side needs to raise their events.
using System;
using System.Collections.Generic;

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public event EventHandler<ClosingEventArgs> Closing;

        public void RaiseLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        public void RaiseClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class ApplicationBar
    {
        public List<ApplicationBarIconButton> Buttons { get; } = new List<ApplicationBarIconButton>();

        public List<ApplicationBarMenuItem> MenuItems { get; } = new List<ApplicationBarMenuItem>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }

        public event EventHandler Click;

        public void RaiseClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A button of the bar does all that a menu item does, as the phone's own interfaces have it.
    /// </summary>
    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
    }
}
