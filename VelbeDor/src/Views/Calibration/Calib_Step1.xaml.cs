/*
 * Runs a two-phase countdown on a System.Threading.Timer that ticks every 16 ms on a thread-pool
 * thread. In the standby phase, standby rises by 0.00835 per tick until it reaches 1. In the hold
 * phase, progress rises by 0.01665 per tick until it reaches 1. Text and progress-bar updates are
 * queued to the UI thread through Dispatcher.BeginInvoke. Every tick sets the manager's status to
 * Cancel; on the tick where progress reaches 1, the timer is disposed and the status becomes
 * Ready. The queued UI callback then navigates to step 2 and plays its prompt. Exit stops the
 * timer and restores the status.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Newtonsoft.Json;
using System.Threading;
using System.Printing;
using VelbeDor.Services;
using System.Media;
using VelbeDor.Setting;

namespace VelbeDor.Calibration
{
    /// <summary>
    /// Calib_Step1.xaml 的互動邏輯
    /// </summary>
    /// 

    public partial class Calib_Step1 : Page
    {
        
        private Timer timer;
        /// <summary>
        /// Static, so every instance shares these values; the constructor resets both to 0 so each
        /// new page starts its countdown from zero.
        /// </summary>
        private static double standby;
        private static double progress;
        /// <summary>
        /// Set by the first UI callback that sees the hold complete, so callbacks still queued
        /// behind it navigate and play the prompt only once.
        /// </summary>
        private bool navigated;

        private CalibrationManager _CalibrationManager;    
      
        
        private NavigationService navService = null;

        public Calib_Step1()
        {
            InitializeComponent();

            standby = 0.0;
            progress = 0.0;
            
            // Due time 0 and period 16 ms, so the first ticks can run before the page is placed in
            // its window; the Parent check in the callback handles that.
            timer = new Timer(new TimerCallback(StartProgressCountDown), null, 0, 16);
            this.Loaded += new RoutedEventHandler(Page_Loaded);
        }
        void Page_Loaded(object sender, RoutedEventArgs e)
        {
            navService = NavigationService.GetNavigationService(this);
        }
        private void StartProgressCountDown(object state) //进度条的倒数计时
        {
            if (this.Parent != null)
            {
                // The manager comes from the hosting CalibrationWindow's public field the first
                // time a parent is seen, and later ticks reuse the cached reference.
                if (_CalibrationManager == null)
                {
                    // 从父窗口 CalibrationWindow 获取管理器实例
                    CalibrationWindow calibrationWindow = (CalibrationWindow)this.Parent;
                    _CalibrationManager = calibrationWindow._CalibrationManager;
                }
            }
            else
            {
                return;
            }
            // Set on every tick of both phases. On the final tick this runs before the Ready
            // status set below, so Ready is what remains.
            _CalibrationManager.SetCalibrationStatus(ECalibrationStatus.Cancel);
            // 1 / 0.00835 ≈ 119.8, so the standby phase lasts 120 ticks, about 1.9 s at 16 ms.
            standby += 0.00835;

            if (standby < 1) //预备阶段
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    // The lambda reads standby when it runs, not when it was queued. Digit shown:
                    // standby 0.2 gives (int)(3 − 0.4) = 2, and standby 0.6 gives (int)1.8 = 1.
                    // After the first increment, standby is never 0, so the digit shown is 2 and
                    // then 1.
                    this.BottomMsg.Text
                       = this.FindResource("Calib_StandBy1").ToString() + ((int)(3 - (standby * 2))).ToString() + this.FindResource("Calib_StandBy2")?.ToString();
                    this.CircleProgressBar.CurrentValue = standby;
                }
                ));
            }
            else
            {
                // 0.01665 × 60 = 0.999, so progress first reaches 1 on the 61st hold tick, about
                // 0.98 s.
                progress += 0.01665;
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    this.BottomMsg.Text = this.FindResource("Calib_Keep").ToString();
                    this.CircleProgressBar.CurrentValue = progress;
                    // More than one queued callback can see progress ≥ 1, because they read the
                    // shared value when they run; the navigated flag lets only the first one
                    // navigate.
                    if (progress >= 1 && !navigated)
                    {
                        navigated = true;
                        navService.Navigate(new Uri("/Views/Calibration/Calib_Step2.xaml", UriKind.Relative));
                        SoundPlayer player = new SoundPlayer();
                        switch (OSCManager.LanguageIndex)
                        {
                            case "0":
                                player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/Calib_Step2_zh.wav";
                                break;
                            case "1":
                                player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/Calib_Step2_en.wav";
                                break;
                            case "2":
                                player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/Calib_Step2_jp.wav";
                                break;
                        }
                        player.LoadAsync();
                        player.Play();
                    }
                }
                ));
                // Checked on the timer thread, right after queueing the UI update, so the timer
                // stops on the same tick in which progress crosses 1.
                if (progress >= 1)
                {
                    timer.Dispose();
                    _CalibrationManager.SetCalibrationStatus(ECalibrationStatus.Ready); //校准状态变为ready
                }
            }
        }
        private void Exit(object sender, RoutedEventArgs e)
        {
            // The timer is stopped first, and a tick already running is waited for, so no tick
            // sets the status back to Cancel after it is restored below.
            using (ManualResetEvent stopped = new ManualResetEvent(false))
            {
                // WaitOne runs only when Dispose returns true.
                if (timer.Dispose(stopped))
                {
                    stopped.WaitOne();
                }
            }
            ((MainWindow)System.Windows.Application.Current.MainWindow).isCalibrated = false;
            // Fetched before the status is restored, and the window is hidden last, after the
            // status is written.
            NavigationWindow navigationWindow = (NavigationWindow)this.Parent;
            if (_CalibrationManager.GetLastCalibrationStatus() == ECalibrationStatus.Calibrated) 
            { _CalibrationManager.SetCalibrationStatus(ECalibrationStatus.Calibrated); } //如果是重校准的过程中退出，保留原状态
            else { _CalibrationManager.SetCalibrationStatus(ECalibrationStatus.NotCalibrated); } //否则状态每在原始状态
            navigationWindow.Hide();
        }
    }
}
