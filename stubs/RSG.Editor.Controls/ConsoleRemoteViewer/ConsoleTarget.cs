// Stand-in for part of the outside console remote viewer assembly: the dev kits that the target
// managers report. They are the <Target> entries of devkits.xml, and a screenshot is a drawn frame
// that shows the dev kit and the time.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows.Media.Imaging;
using RSG.Base.Logging;
using RSG.Platform;
using PixelFormats = System.Windows.Media.PixelFormats;

namespace RSG.Editor.Controls.ConsoleRemoteViewer
{
    /// <summary>
    /// A console dev kit that a remote viewer can stream from.
    /// </summary>
    public interface IConsoleTarget
    {
        /// <summary>
        /// The console's platform.
        /// </summary>
        RSG.Platform.Platform Platform { get; }

        /// <summary>
        /// The address used to control the console.
        /// </summary>
        IPAddress IpAddress { get; }

        /// <summary>
        /// The address of the development network that the console is on.
        /// </summary>
        IPAddress DevIpAddress { get; }

        /// <summary>
        /// The console's name.
        /// </summary>
        string AliasName { get; }

        /// <summary>
        /// Captures the console's screen; the image is frozen, so any thread may use it.
        /// </summary>
        BitmapSource TakeScreenshot();
    }

    /// <summary>
    /// A dev kit listed in devkits.xml.
    /// </summary>
    public class ConsoleTarget : IConsoleTarget
    {
        private const int FrameWidth = 1280;
        private const int FrameHeight = 720;

        /// <summary>
        /// Creates a dev kit of the given platform, name and addresses.
        /// </summary>
        public ConsoleTarget(RSG.Platform.Platform platform, string alias, IPAddress ip, IPAddress devIp)
        {
            Platform = platform;
            AliasName = alias ?? throw new ArgumentNullException(nameof(alias));
            IpAddress = ip ?? throw new ArgumentNullException(nameof(ip));
            DevIpAddress = devIp ?? throw new ArgumentNullException(nameof(devIp));
        }

        /// <inheritdoc />
        public RSG.Platform.Platform Platform { get; }

        /// <inheritdoc />
        public IPAddress IpAddress { get; }

        /// <inheritdoc />
        public IPAddress DevIpAddress { get; }

        /// <inheritdoc />
        public string AliasName { get; }

        /// <summary>
        /// Draws a 1280x720 frame that shows the dev kit and the current time.
        /// </summary>
        public BitmapSource TakeScreenshot()
        {
            // GDI+ rather than WPF visuals, because this runs on worker threads.
            using (Bitmap bitmap = new Bitmap(FrameWidth, FrameHeight, PixelFormat.Format32bppPArgb))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                using (LinearGradientBrush background = new LinearGradientBrush(
                    new Rectangle(0, 0, FrameWidth, FrameHeight),
                    Color.FromArgb(20, 24, 36),
                    Color.FromArgb(44, 56, 84),
                    LinearGradientMode.ForwardDiagonal))
                using (Font titleFont = new Font(FontFamily.GenericSansSerif, 72, FontStyle.Bold, GraphicsUnit.Pixel))
                using (Font textFont = new Font(FontFamily.GenericSansSerif, 36, FontStyle.Regular, GraphicsUnit.Pixel))
                using (StringFormat centred = new StringFormat())
                {
                    centred.Alignment = StringAlignment.Center;
                    centred.LineAlignment = StringAlignment.Center;
                    graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                    graphics.FillRectangle(background, 0, 0, FrameWidth, FrameHeight);
                    string details = String.Format(
                        CultureInfo.InvariantCulture, "{0}  {1} (dev {2})", Platform.PlatformToFriendlyName(), IpAddress, DevIpAddress);
                    string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    graphics.DrawString(AliasName, titleFont, Brushes.White, new RectangleF(0, 180, FrameWidth, 120), centred);
                    graphics.DrawString(details, textFont, Brushes.LightGray, new RectangleF(0, 320, FrameWidth, 60), centred);
                    graphics.DrawString(time, titleFont, Brushes.White, new RectangleF(0, 420, FrameWidth, 120), centred);
                }

                BitmapData data = bitmap.LockBits(
                    new Rectangle(0, 0, FrameWidth, FrameHeight), ImageLockMode.ReadOnly, PixelFormat.Format32bppPArgb);
                try
                {
                    // Create copies the pixels, so the GDI+ bitmap can go.
                    BitmapSource frame = BitmapSource.Create(
                        FrameWidth, FrameHeight, 96, 96, PixelFormats.Pbgra32, null,
                        data.Scan0, data.Stride * FrameHeight, data.Stride);
                    frame.Freeze();
                    return frame;
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }
            }
        }

        /// <summary>
        /// The dev kits of the given platforms listed in devkits.xml; the remote viewers'
        /// GetConsoleTargets use this.
        /// </summary>
        internal static IEnumerable<IConsoleTarget> FromDevKitFile(ILog log, params RSG.Platform.Platform[] platforms)
        {
            if (log == null)
            {
                throw new ArgumentNullException(nameof(log));
            }

            List<IConsoleTarget> targets = DevKitFile.Targets(platforms)
                .Select(e => (IConsoleTarget)new ConsoleTarget(e.Platform, e.Alias ?? e.Ip.ToString(), e.Ip, e.DevIp))
                .ToList();
            log.MessageCtx(
                "Target manager",
                String.Format(
                    CultureInfo.InvariantCulture,
                    "{0} dev kit(s) of {1} in {2}: {3}",
                    targets.Count,
                    String.Join("/", platforms.Select(p => p.PlatformToFriendlyName())),
                    StandInPaths.DevKitsFile,
                    String.Join(", ", targets.Select(t => t.AliasName + " (" + t.IpAddress + ")"))));
            return targets;
        }
    }
}
