// Stand-in of the Windows Phone runtime's System.Windows.Controls: the controls that PDIM's pages
// use, with only the members that they use, plus what the phone's side needs to raise events.
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public double FontSize { get; set; }

        public Brush BorderBrush { get; set; }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class Button : ContentControl
    {
        public event EventHandler<RoutedEventArgs> Click;

        public void RaiseClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class TextBox : Control
    {
        /// <summary>
        /// Setting Text here raises nothing. The phone's TextBox raises TextChanged.
        /// </summary>
        public string Text { get; set; } = "";
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    /// <summary>
    /// This class is empty here. The phone's Image has a Source and draws it.
    /// </summary>
    public class Image : FrameworkElement
    {
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Border : FrameworkElement
    {
        public UIElement Child { get; set; }

        public Brush Background { get; set; }

        public CornerRadius CornerRadius { get; set; }
    }

    public class ItemsControl : Control
    {
        public List<object> Items { get; } = new List<object>();
    }

    public class ListBoxItem : ContentControl
    {
    }

    public class ListBox : ItemsControl
    {
        private int selectedIndex = -1;

        public object SelectedItem
        {
            get { return selectedIndex < 0 ? null : Items[selectedIndex]; }
        }

        /// <summary>
        /// Setting another index, -1 for none, raises SelectionChanged.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex)
                    return;
                selectedIndex = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }
}
