/*
 * Navigation window that hosts the calibration pages and owns the CalibrationManager they share;
 * Calib_Step1 reads the public field through its Parent. Show(true) shows the window, starts the
 * step 1 sound, waits 100 ms and then goes straight to step 1. AutoCalibrate and the Space key
 * instead press the main page's start button, but only while that page is the current content.
 * Dragging near the top moves the window, and closing only hides it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using AutoUpdaterDotNET;
using VelbeDor.Views.Controller;
using System.Windows.Media.Animation;
using System.Media;
using System.Threading.Tasks;
using VelbeDor.Services;


namespace VelbeDor.Calibration
{
    /// <summary>
    /// CalibrationWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class CalibrationWindow : NavigationWindow
    {
        private Point _pressedPosition;
        private bool _isDragMoved = false;
        public readonly CalibrationManager _CalibrationManager;

        public CalibrationWindow(CalibrationManager calibrationManager)
        {
            _CalibrationManager = calibrationManager;
            InitializeComponent();
        }
        /// <summary>
        /// async void: base.Show runs before the first await, but the delay and the navigation
        /// finish after the method has already returned to the caller.
        /// </summary>
        public async void Show(bool is_auto = false)
        {
            base.Show();
            if (is_auto)
            {
                // 播放音效
                SoundPlayerHelper.PlayCalibrationSoundAsync("Calib_Step1");

                // 等待音效播放
                await Task.Delay(100);
                // 导航到下一页
                this.Navigate(new Uri("/Views/Calibration/Calib_Step1.xaml", UriKind.Relative));
                // The handler unsubscribes itself on the next navigation event, so repeated auto
                // shows do not leave handlers piling up.
                this.Navigated += CalibrationWindow_Navigated;
            }
        }
        private void CalibrationWindow_Navigated(object sender, NavigationEventArgs e)
        {
            // 处理导航完成后的逻辑
            Navigated -= CalibrationWindow_Navigated; // 取消事件处理程序订阅
        }
        public void AutoCalibrate()
        {
            // The as-cast yields null on any other page, so calling this mid-calibration does
            // nothing.
            Calib_MainPage calib_MainPage = base.Content as Calib_MainPage;
            if (calib_MainPage!=null)
            {
                calib_MainPage.ButtonCalibration_Click(new object(),new RoutedEventArgs());
            }
        }
        private void NavigationWindow_PreviewMouseLeftDown(object sender, MouseButtonEventArgs e)
        {
            _pressedPosition = e.GetPosition(this);
        }

        private void NavigationWindow_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only while the left button is down, the pointer has moved from the
            // press point, and the press was within the top 60 units of the window. DragMove
            // returns when the button is released.
            if (Mouse.LeftButton == MouseButtonState.Pressed && _pressedPosition != e.GetPosition(this)&& _pressedPosition.Y <= 60)
            {
                _isDragMoved = true;
                DragMove();
            }
        }

        private void NavigationWindow_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isDragMoved)
            {
                _isDragMoved = false;
                // Marking the button-up as handled keeps the control under the pointer from
                // treating the end of a drag as a click.
                e.Handled = true;
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Closing is cancelled and the window hidden, so the same window and its
            // CalibrationManager stay alive for the next Show.
            Hide();e.Cancel = true;
        }

        private void NavigationWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space starts calibration only from the main page; on any other page the key is
            // ignored here.
            if (e.Key == Key.Space)
            {
                Calib_MainPage calib_MainPage = base.Content as Calib_MainPage;
                if (calib_MainPage != null)
                {
                    calib_MainPage.ButtonCalibration_Click(new object(), new RoutedEventArgs());
                }
            }
        }
    }
}
