// Stand-in for part of the outside RSG.Editor assembly: the shared icons and the icon of a
// DisplayIconAttribute. The art is missing, so each icon is a small drawn square with a label.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RSG.Base.Attributes;

namespace RSG.Editor
{
    /// <summary>
    /// Icons shared by the commands of every tool.
    /// </summary>
    public static class CommonIcons
    {
        private static readonly Lazy<BitmapSource> ExpandIcon = new Lazy<BitmapSource>(() => IconDrawing.Draw("[ ]"));

        public static BitmapSource Expand => ExpandIcon.Value;
    }

    /// <summary>
    /// Draws a 16x16 icon that shows a short label.
    /// </summary>
    internal static class IconDrawing
    {
        /// <summary>
        /// The icon is frozen, so any thread may use it.
        /// </summary>
        public static BitmapSource Draw(string label)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.DrawRectangle(Brushes.DimGray, null, new Rect(0, 0, 16, 16));
                FormattedText text = new FormattedText(label ?? String.Empty, CultureInfo.InvariantCulture,
                    FlowDirection.LeftToRight, new Typeface("Segoe UI"), 7, Brushes.White, 1.0);
                context.DrawText(text, new Point((16 - text.Width) / 2, (16 - text.Height) / 2));
            }

            RenderTargetBitmap bitmap = new RenderTargetBitmap(16, 16, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }
    }
}

namespace RSG.Editor.Extensions
{
    /// <summary>
    /// Extensions for the display attributes.
    /// </summary>
    public static class DisplayIconAttributeExtensions
    {
        /// <summary>
        /// The icon of the attribute: a square that shows its label.
        /// </summary>
        public static BitmapSource GetIcon(this DisplayIconAttribute attribute)
        {
            return IconDrawing.Draw(attribute.Label);
        }
    }
}
