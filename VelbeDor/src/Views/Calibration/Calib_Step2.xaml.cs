using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using VelbeDor.Services;

namespace VelbeDor.Calibration
{
    /// <summary>
    /// The second pose: the same countdown and hold as Calib_Step1, then the calibration is
    /// complete and the wizard moves on to the finish page.
    /// </summary>
    public partial class Calib_Step2 : Page
    {
        private Timer timer;
        private double standby;
        private double progress;

        private CalibrationManager _CalibrationManager;

        public Calib_Step2()
        {
            InitializeComponent();
            timer = new Timer(new TimerCallback(StartProgressCountDown), null, 0, 16);
        }

        private void StartProgressCountDown(object state)
        {
            // Parent is null until the page sits in its window, so ticks before then do nothing.
            if (this.Parent == null)
            {
                return;
            }
            _CalibrationManager ??= ((CalibrationWindow)this.Parent)._CalibrationManager;
            // The status stays Ready from Step1 while this pose is held.
            standby += 0.00835;
            if (standby < 1)
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    this.BottomMsg.Text
                       = this.FindResource("Calib_StandBy1").ToString() + ((int)(3 - (standby * 2))).ToString() + this.FindResource("Calib_StandBy2")?.ToString();
                    this.CircleProgressBar.CurrentValue = standby;
                }));
                return;
            }
            progress += 0.01665;
            bool done = progress >= 1;
            if (done)
            {
                timer.Dispose();
                // Ready to Calibrated counts one more completed calibration.
                _CalibrationManager.SetCalibrationStatus(ECalibrationStatus.Calibrated);
            }
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                this.BottomMsg.Text = this.FindResource("Calib_Keep").ToString();
                this.CircleProgressBar.CurrentValue = progress;
                if (done)
                {
                    ((MainWindow)System.Windows.Application.Current.MainWindow).isCalibrated = true;
                    // Calib_FinPage plays its own voice prompt.
                    NavigationService.GetNavigationService(this)?.Navigate(new Uri("/Views/Calibration/Calib_FinPage.xaml", UriKind.Relative));
                }
            }));
        }

        private void Exit(object sender, RoutedEventArgs e)
        {
            timer.Dispose();
            ((MainWindow)System.Windows.Application.Current.MainWindow).isCalibrated = false;
            NavigationWindow navigationWindow = (NavigationWindow)this.Parent;
            // Back to Cancel first, as Step1 leaves it: only the hold's end takes Ready to Calibrated and counts.
            _CalibrationManager.SetCalibrationStatus(ECalibrationStatus.Cancel);
            if (_CalibrationManager.GetLastCalibrationStatus() == ECalibrationStatus.Calibrated)
            { _CalibrationManager.SetCalibrationStatus(ECalibrationStatus.Calibrated); }
            else { _CalibrationManager.SetCalibrationStatus(ECalibrationStatus.NotCalibrated); }
            navigationWindow.Hide();
        }
    }
}
