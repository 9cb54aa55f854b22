/*
 * Two-thumb integer range picker, built from the sliders SL_Bat1 (start) and SL_Bat2 (end) over
 * Minimum to Maximum (default 0 to 9, step 1, 150 by 30). ClipSlider recomputes StartRect and
 * EndRect from the current values. The two rectangles split the control's width at the midpoint
 * between StartValue and EndValue. ClipSlider runs on Loaded and after every value change. The
 * value handlers keep StartValue below EndValue, then raise StartValueChanged or EndValueChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using VelbeDor.Setting;

namespace VelbeDor.Views.Controller
{
    /// <summary>
    /// SliderArrange.xaml の相互作用ロジック
    /// </summary>
    public partial class SliderArrange : UserControl
    {
        /// <summary>
        /// Only used as default metadata below. They must stay declared above the registrations,
        /// because static initializers run in text order; placed after them, the defaults would be
        /// read as 0.
        /// </summary>
        private static int _width = 150;
        private static int _height = 30;
        private static int _min = 0;
        private static int _max = 9;
        private static int _freq = 1;

        /// <summary>
        /// Recomputed by ClipSlider on every change; the split point they share moves with the
        /// thumbs.
        /// </summary>
        private static readonly DependencyProperty StartRectProperty =
            DependencyProperty.Register(nameof(StartRect), typeof(Rect), typeof(SliderArrange));

        private static readonly DependencyProperty EndRectProperty =
            DependencyProperty.Register(nameof(EndRect), typeof(Rect), typeof(SliderArrange));

        private Rect StartRect
        {
            get { return (Rect)GetValue(StartRectProperty); }
            set { SetValue(StartRectProperty, value); }
        }

        private Rect EndRect
        {
            get { return (Rect)GetValue(EndRectProperty); }
            set { SetValue(EndRectProperty, value); }
        }

        public static readonly DependencyProperty SliderTickFrequencyProperty =
            DependencyProperty.Register(nameof(SliderTickFrequency), typeof(int), typeof(SliderArrange),
                new PropertyMetadata(_freq));

        public int SliderTickFrequency
        {
            get { return (int)GetValue(SliderTickFrequencyProperty); }
            set { SetValue(SliderTickFrequencyProperty, value); }
        }

        public static readonly DependencyProperty SliderHeightProperty =
            DependencyProperty.Register(nameof(SliderHeight), typeof(int), typeof(SliderArrange),
                new PropertyMetadata(_height));

        public int SliderHeight
        {
            get { return (int)GetValue(SliderHeightProperty); }
            set { SetValue(SliderHeightProperty, value); }
        }

        public static readonly DependencyProperty SliderWidthProperty =
            DependencyProperty.Register(nameof(SliderWidth), typeof(int), typeof(SliderArrange),
                new PropertyMetadata(_width));

        public int SliderWidth
        {
            get { return (int)GetValue(SliderWidthProperty); }
            set { SetValue(SliderWidthProperty, value); }
        }

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register(nameof(Minimum), typeof(int), typeof(SliderArrange), new PropertyMetadata(_min));

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register(nameof(Maximum), typeof(int), typeof(SliderArrange), new PropertyMetadata(_max));

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// No default metadata, so StartValue starts at int's default 0, which matches _min;
        /// EndValue defaults to _max, 9.
        /// </summary>
        public static readonly DependencyProperty StartValueProperty =
            DependencyProperty.Register(nameof(StartValue), typeof(int), typeof(SliderArrange));

        public int StartValue
        {
            get { return (int)GetValue(StartValueProperty); }
            set { SetValue(StartValueProperty, value); }
        }

        public static readonly DependencyProperty EndValueProperty = DependencyProperty.Register(
            nameof(EndValue), typeof(int), typeof(SliderArrange), new PropertyMetadata(_max));

        public int EndValue
        {
            get { return (int)GetValue(EndValueProperty); }
            set { SetValue(EndValueProperty, value); }
        }

        /// <summary>
        /// Both events carry the slider's double value, not the int property.
        /// </summary>
        public event EventHandler<double> StartValueChanged;

        public event EventHandler<double> EndValueChanged;

        public SliderArrange()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Integer arithmetic throughout. Example with Minimum 0, Maximum 9, width 150, StartValue
        /// 2 and EndValue 7: delta is 5, delta / 2 is 2, and center is 150 × (2 − 0 + 2) / 9 = 600
        /// / 9 = 66. Maximum equal to Minimum makes range 0 and throws DivideByZeroException.
        /// </summary>
        private void ClipSlider()
        {
            var delta = EndValue - StartValue; //差
            var range = Maximum - Minimum; //滑块长度
            var center = SliderWidth * (StartValue - Minimum + delta / 2) / range;
            StartRect = new Rect(0, 0, center, SliderHeight);
            // EndRect begins at center and is a full SliderWidth wide, so it always reaches the
            // control's right edge.
            EndRect = new Rect(center, 0, SliderWidth, SliderHeight);
        }

        private void UC_Arrange_Loaded(object sender, RoutedEventArgs e)
        {
            // Without this first call, both rectangles keep their default empty value until a
            // thumb is first moved.
            ClipSlider();
        }

        /// <summary>
        /// Keeps StartValue below EndValue. A start thumb dragged onto or past the end thumb is set
        /// one tick below it, and the event reports the slider's value after that.
        /// </summary>
        private void SL_Bat1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (e.NewValue >= EndValue)
            {
                // Example: EndValue 5 with frequency 1, and the start thumb dragged to 5 or
                // further, sets StartValue to 4.
                StartValue = EndValue - SliderTickFrequency;
            }

            ClipSlider();
            StartValueChanged?.Invoke(this, SL_Bat1.Value);
        }

        /// <summary>
        /// Keeps EndValue above StartValue. An end thumb dragged onto or past the start thumb is
        /// set one tick above it, and the event reports the slider's value after that.
        /// </summary>
        private void SL_Bat2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (e.NewValue <= StartValue)
            {
                // Example: StartValue 3 with frequency 1, and the end thumb dragged to 3 or lower,
                // sets EndValue to 4.
                EndValue = StartValue + SliderTickFrequency;
            }

            ClipSlider();
            EndValueChanged?.Invoke(this, SL_Bat2.Value);
        }
    }
}
