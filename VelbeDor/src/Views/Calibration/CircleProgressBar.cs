using System;
using System.Windows;
using System.Windows.Media;

namespace VelbeDor.Calibration
{
    /// <summary>
    /// A ring that fills clockwise from the top as CurrentValue goes from 0 to 1.
    /// </summary>
    public class CircleProgressBar : FrameworkElement
    {
        /// <summary>
        /// AffectsRender makes each CurrentValue change re-run OnRender.
        /// </summary>
        public static readonly DependencyProperty CurrentValueProperty = DependencyProperty.Register(nameof(CurrentValue),
            typeof(double), typeof(CircleProgressBar), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double CurrentValue
        {
            get { return (double)GetValue(CurrentValueProperty); }
            set { SetValue(CurrentValueProperty, value); }
        }

        private readonly Pen TrackPen = new Pen(new SolidColorBrush(Color.FromRgb(0x3A, 0x3A, 0x3A)), 8);
        private readonly Pen RingPen = new Pen(new SolidColorBrush(Color.FromRgb(0x24, 0xCD, 0x81)), 8) { StartLineCap = PenLineCap.Round, EndLineCap = PenLineCap.Round };

        public CircleProgressBar()
        {
            // Default size; a Width or Height set in XAML replaces these.
            Width = 120;
            Height = 120;
        }

        protected override void OnRender(DrawingContext dc)
        {
            var center = new Point(ActualWidth / 2, ActualHeight / 2);
            // Inset by half the stroke so the ring fits inside the bounds. A width of 120 with an
            // 8 px pen gives r = 56.
            double r = Math.Min(ActualWidth, ActualHeight) / 2 - TrackPen.Thickness / 2;
            if (r <= 0) return;
            dc.DrawEllipse(null, TrackPen, center, r, r);
            double value = Math.Clamp(CurrentValue, 0, 1);
            // A full ring is drawn as an ellipse, since an arc whose end equals its start draws
            // nothing.
            if (value >= 1)
            {
                dc.DrawEllipse(null, RingPen, center, r, r);
                return;
            }
            if (value <= 0) return;
            double angle = value * 2 * Math.PI;
            // The angle runs clockwise from the top. A value of 0.25 gives the point (center.X +
            // r, center.Y).
            var end = new Point(center.X + r * Math.Sin(angle), center.Y - r * Math.Cos(angle));
            var geometry = new StreamGeometry();
            using (var ctx = geometry.Open())
            {
                ctx.BeginFigure(new Point(center.X, center.Y - r), false, false);
                // The large-arc flag is needed once the sweep passes half a turn.
                ctx.ArcTo(end, new Size(r, r), 0, value > 0.5, SweepDirection.Clockwise, true, false);
            }
            dc.DrawGeometry(null, RingPen, geometry);
        }
    }
}
