// Stand-in of the Windows Phone runtime's System.Windows.Media: the colours and brushes that PDIM
// sets. Nothing is drawn with them.
using System;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public static class Colors
    {
        public static Color Transparent
        {
            get { return Color.FromArgb(0, 255, 255, 255); }
        }
    }

    public class Brush
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }
    }
}
