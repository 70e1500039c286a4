/*
 * Maps mouse positions on a game port whose image keeps a fixed aspect ratio inside a control of
 * another shape. It removes the centred bars before the input reaches the dispatcher.
 * SendMouseInput overrides the base port's sender: it clamps the pointer into the image area and
 * reports that area's size as the width and height. Key-down presses are also seen by an extra
 * handler that reuses the base class's combination checks.
 */
using RSG.Editor.Controls.ConsoleRemoteViewer;
using RSG.Rag.Contracts.Data;
using System.Windows;
using System.Windows.Input;
using RemoteConsoleViewer.Services;

namespace RemoteConsoleViewer.Documents
{
    public class AspectRatioCompensatingInputControl : ConsoleGamePort
    {
        /// <summary>
        /// AspectRatio is a dependency property so it can be bound or styled; unset, it reads
        /// DefaultAspectRatio.
        /// </summary>
        public static readonly DependencyProperty AspectRatioProperty = DependencyProperty.Register(
            nameof(AspectRatio),
            typeof(double),
            typeof(AspectRatioCompensatingInputControl),
            new PropertyMetadata(DefaultAspectRatio));

        public AspectRatioCompensatingInputControl()
        {
            // This prevents keys held down when the screenshot viewer is active
            // Keydown can happen outside fo the control, which breaks
            // The key down handlers from parent controls
            this.KeyDown += OnKeyDown;
        }

        public double AspectRatio
        {
            get { return (double)this.GetValue(AspectRatioProperty); }
            set { this.SetValue(AspectRatioProperty, value); }
        }

        protected override async void SendMouseInput(
            double x,
            double y,
            double width,
            double height,
            MouseEvent mouseEvent,
            int delta = 0)
        {
            if (this.InputDispatcher == null)
            {
                return;
            }

            // Example with AspectRatio 16/9: a 1920x800 control has ratio 2.4, so the image is
            // 800*16/9 ≈ 1422.2 wide with ≈248.9 of padding each side, and x = 300 becomes ≈51.1
            // while y is passed through unchanged.
            double currentAspectRatio = width / height;

            double correctMouseX = x;
            double correctMouseY = y;
            double constrainedHeight = height;
            double constrainedWidth = width;

            // When the ratios are exactly equal neither branch runs, and the raw coordinates and
            // the full control size are sent.
            if (currentAspectRatio > this.AspectRatio)
            {
                // There's extra pillarboxing on the x-axis
                constrainedWidth = height * this.AspectRatio;
                double xAxisPadding = (width - constrainedWidth) / 2;
                correctMouseX = CalculateCompensatedMouseLocation(x, constrainedWidth, xAxisPadding);
            }
            else if (currentAspectRatio < this.AspectRatio)
            {
                // there's extra letterboxing on the y-axis
                constrainedHeight = width / this.AspectRatio;
                double yAxisPadding = (height - constrainedHeight) / 2;
                correctMouseY = CalculateCompensatedMouseLocation(y, constrainedHeight, yAxisPadding);
            }

            await
                this.InputDispatcher.QueueMouseEventAsync(
                    mouseEvent,
                    correctMouseX,
                    correctMouseY,
                    delta,
                    constrainedWidth,
                    constrainedHeight);
        }

        public const double DefaultAspectRatio = 16.0 / 9;
        public const double DefaultXboxConsoleAspectRatio = 16.0 / 9;

        /// <summary>
        /// Shifts a coordinate by the leading padding and clamps it to the range 0 to
        /// constrainedDimension, so a pointer over a bar lands on the nearest image edge.
        /// </summary>
        private double CalculateCompensatedMouseLocation(
            double mouseLocation,
            double constrainedDimension,
            double padding)
        {
            if (mouseLocation - padding < 0)
            {
                return 0;
            }

            if (mouseLocation > (padding + constrainedDimension))
            {
                return constrainedDimension;
            }

            return mouseLocation - padding;
        }

        private void OnKeyDown(object sender, KeyEventArgs eventArgs)
        {
            Key key = eventArgs.Key;

            // Alt-modified keys arrive as Key.System, so the real key is read from SystemKey
            // before the combination checks.
            if (key == Key.System)
            {
                key = eventArgs.SystemKey;
            }

            if (this.IsFullscreenKeyCombination(key))
            {
                return;
            }

            if (this.IsScreenshotCombination(key))
            {
                return;
            }

            eventArgs.Handled = false;
        }
    }
}
