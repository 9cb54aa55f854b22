using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using VelbeDor.Calibration;
using VelbeDor.Interfaces;
using VelbeDor.Models;
using VelbeDor.Services;
using VelbeDor.Setting;
using VelbeDor.Views.Controller;

namespace VelbeDor
{
    /// <summary>
    /// The app's main window: shows whether the gloves are calibrated and opens the calibration
    /// wizard and the settings.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly CalibrationWindow _calibrationWindow;
        private readonly HandSettingWindow _handSettingWindow;
        private bool _isCalibrated;
        private bool _menuPressed;

        /// <summary>Set by the wizard: true once a calibration is complete, false when one is left.</summary>
        public bool isCalibrated
        {
            get { return _isCalibrated; }
            set
            {
                _isCalibrated = value;
                CalibrationStatus.SetResourceReference(TextBlock.TextProperty, value ? "Main_Calibrated" : "Main_NotCalibrated");
            }
        }

        public MainWindow(CalibrationManager calibrationManager, IDeviceManager deviceManager)
        {
            InitializeComponent();
            isCalibrated = false;
            _calibrationWindow = new CalibrationWindow(calibrationManager);
            _handSettingWindow = new HandSettingWindow(new ControllerWindow(calibrationManager, deviceManager));

            // A glove's menu press starts the calibration while the wizard's main page shows.
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
            timer.Tick += (s, e) =>
            {
                bool menu = calibrationManager.GetGloveInputData(HandType.Left).menu || calibrationManager.GetGloveInputData(HandType.Right).menu;
                if (menu && !_menuPressed && _calibrationWindow.IsVisible)
                {
                    _calibrationWindow.AutoCalibrate();
                }
                _menuPressed = menu;
            };
            timer.Start();
            // With no calibration yet the wizard opens straight at its first step.
            Loaded += (s, e) =>
            {
                if (calibrationManager.GetCalibrationCount() == 0)
                {
                    _calibrationWindow.Show(true);
                }
            };
        }

        private void Calibration_Click(object sender, RoutedEventArgs e)
        {
            // A wizard already showing is only brought to the front, so a running step is not cut short.
            if (_calibrationWindow.IsVisible)
            {
                _calibrationWindow.Activate();
            }
            else
            {
                _calibrationWindow.Navigate(new Uri("/Views/Calibration/Calib_MainPage.xaml", UriKind.Relative));
                _calibrationWindow.Show();
            }
        }

        private void Settings_Click(object sender, RoutedEventArgs e)
        {
            _handSettingWindow.Show();
        }
    }
}
