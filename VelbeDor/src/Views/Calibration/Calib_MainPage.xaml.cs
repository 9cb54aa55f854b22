/*
 * Start page of calibration. It caches its NavigationService once it has loaded.
 * ButtonCalibration_Click moves to step 1 and plays that step's spoken prompt. CalibrationWindow
 * also calls that handler directly, from AutoCalibrate and when Space is pressed. Exit hides the
 * hosting window instead of closing it.
 */
using VelbeDor.Setting;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Media;

namespace VelbeDor.Calibration
{
    /// <summary>
    /// Calib_MainPage.xaml の相互作用ロジック
    /// </summary>
    public partial class Calib_MainPage : Page
    {
        private NavigationService navService = null;

        public Calib_MainPage()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Page_Loaded);
        }
        
        void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // navService stays null until Loaded fires. ButtonCalibration_Click, which the window
            // can call directly, throws NullReferenceException if it runs before then.
            navService = NavigationService.GetNavigationService(this);
        }

        public void ButtonCalibration_Click(object sender, RoutedEventArgs e)
        {
            navService.Navigate(new Uri("/Views/Calibration/Calib_Step1.xaml", UriKind.Relative));
            SoundPlayer player = new SoundPlayer();
            switch (OSCManager.LanguageIndex)
            {
                case "0":
                    player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/Calib_Step1_zh.wav";
                    break;
                case "1":
                    player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/Calib_Step1_en.wav";
                    break;
                case "2":
                    player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/Calib_Step1_jp.wav";
                    break;
            }
            // SoundPlayer.Play plays on its own thread and loads the file first if it is not
            // loaded yet, so the click handler returns while the prompt is still playing.
            player.LoadAsync();
            player.Play();
        }

        private void Exit(object sender, RoutedEventArgs e)
        {
            NavigationWindow navigationWindow = (NavigationWindow)this.Parent;
            navigationWindow.Hide();
        }
    }
}
