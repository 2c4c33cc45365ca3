/*
 * Draws a half-circle gauge directly in OnRender: labelled major ticks spread from the left end
 * (180°) to the right end (0°), and a red needle whose angle follows Value. The three dependency
 * properties are registered with AffectsRender, so setting any of them queues a redraw. The tick
 * count is a fixed getter, not a dependency property, so XAML cannot change it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace BRIRAVAN.View
{
    /// <summary>
    /// Yarım daire gösterge: MinimumValue'dan başlayıp MajorTickIncrement adımlarıyla giden
    /// NumberOfMajorTicks ana çizgi ve Value'yu gösteren ibre.
    /// </summary>
    public class RotaryControl : FrameworkElement
    {
        #region Ozellikler
        public static readonly DependencyProperty MinimumValueProperty = DependencyProperty.Register("MinimumValue", typeof(double), typeof(RotaryControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double MinimumValue
        {
            get { return (double)GetValue(MinimumValueProperty); }
            set { SetValue(MinimumValueProperty, value); }
        }

        public static readonly DependencyProperty MajorTickIncrementProperty = DependencyProperty.Register("MajorTickIncrement", typeof(double), typeof(RotaryControl),
            new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double MajorTickIncrement
        {
            get { return (double)GetValue(MajorTickIncrementProperty); }
            set { SetValue(MajorTickIncrementProperty, value); }
        }

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(RotaryControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Fixed at 11, so the ticks sit 18° apart and the scale covers ten increments; with the
        /// defaults 0 and 10 the labels run 0, 10, …, 100.
        /// </summary>
        public int NumberOfMajorTicks
        {
            get { return 11; }
        }
        #endregion

        #region Cizim
        protected override void OnRender(DrawingContext dc)
        {
            // The radius must fit a half circle that is twice as wide as it is tall, so it takes
            // the smaller of half the width and the full height, less a 12-unit margin; e.g.
            // 200×80 gives min(100, 80) − 12 = 68. Nothing is drawn when the element is too small
            // for a positive radius.
            double yaricap = Math.Min(ActualWidth / 2, ActualHeight) - 12;
            if (yaricap <= 0)
            {
                return;
            }
            // The centre sits 6 units above the bottom edge, so the arc opens upward.
            Point merkez = new Point(ActualWidth / 2, ActualHeight - 6);
            Pen kalem = new Pen(Brushes.White, 2);
            // Value span of the whole scale; with the defaults this is 10 × (11 − 1) = 100.
            double aralik = MajorTickIncrement * (NumberOfMajorTicks - 1);
            double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;

            for (int i = 0; i < NumberOfMajorTicks; i++)
            {
                // Tick i runs from π at i = 0 (left) down to 0 at i = 10 (right); i = 5 gives π/2,
                // straight up.
                double aci = Math.PI * (1 - (double)i / (NumberOfMajorTicks - 1));
                dc.DrawLine(kalem, Nokta(merkez, yaricap * 0.85, aci), Nokta(merkez, yaricap, aci));
                FormattedText yazi = new FormattedText((MinimumValue + i * MajorTickIncrement).ToString("0.##"), CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight, new Typeface("Segoe UI"), 9, Brushes.White, pixelsPerDip);
                // Labels sit inside the tick marks at 0.68 of the radius and are centred on that
                // point by shifting back half their width and height.
                Point yer = Nokta(merkez, yaricap * 0.68, aci);
                dc.DrawText(yazi, new Point(yer.X - yazi.Width / 2, yer.Y - yazi.Height / 2));
            }

            // The needle fraction is clamped to 0..1, so values off the scale pin it at an end,
            // and a zero or negative span leaves it at the left. E.g. minimum 0, increment 10,
            // Value 25 gives 25 / 100 = 0.25 and an angle of 0.75π (135°).
            double oran = aralik > 0 ? Math.Max(0, Math.Min(1, (Value - MinimumValue) / aralik)) : 0;
            dc.DrawLine(new Pen(Brushes.Red, 3), merkez, Nokta(merkez, yaricap * 0.9, Math.PI * (1 - oran)));
            dc.DrawEllipse(Brushes.White, null, merkez, 4, 4);
        }

        private static Point Nokta(Point merkez, double uzaklik, double aci)
        {
            // Screen Y grows downward, hence the minus: positive sines place points above the
            // centre.
            return new Point(merkez.X + uzaklik * Math.Cos(aci), merkez.Y - uzaklik * Math.Sin(aci));
        }
        #endregion
    }
}
