/*
 * Plays a spoken "calibration finished" prompt as soon as the page is built, and then either
 * restarts calibration or ends it. The prompt is chosen from OSCManager.LanguageIndex: "0" opens
 * the zh clip, "1" the en clip and "2" the jp clip, and any other value opens no file. Restart
 * navigates back to the main calibration page. Finish and Exit set OSCManager.SendOffset and hide
 * the hosting window.
 */
namespace VelbeDor.Calibration
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Navigation;
    using VelbeDor.Setting;

    public partial class Calib_FinPage : Page
    {
        /// <summary>
        /// Kept in a field, so the page holds the player for as long as the page exists.
        /// </summary>
        private MediaPlayer _mediaPlayer;
        public Calib_FinPage()
        {
            InitializeComponent();
            _mediaPlayer = new MediaPlayer();
            switch (OSCManager.LanguageIndex)
            {
                case "0":
                    _mediaPlayer.Open(new Uri("pack://siteoforigin:,,,/Media/Calib_Fin_zh.mp3"));
                    break;
                case "1":
                    _mediaPlayer.Open(new Uri("pack://siteoforigin:,,,/Media/Calib_Fin_en.mp3"));
                    break;
                case "2":
                    _mediaPlayer.Open(new Uri("pack://siteoforigin:,,,/Media/Calib_Fin_jp.mp3"));
                    break;
            }
            _mediaPlayer.Play();
        }
        private void Calib_Restart(object sender, RoutedEventArgs e)
        {
            base.NavigationService.Navigate(new Uri("/Views/Calibration/Calib_MainPage.xaml", UriKind.Relative));
        }

        private void Calib_Finish(object sender, RoutedEventArgs e)
        {
            OSCManager.SendOffset = true;
            // Parent must be the hosting NavigationWindow; the cast throws InvalidCastException if
            // the page is hosted any other way. The window is hidden rather than closed, so it can
            // be shown again later.
            NavigationWindow navigationWindow = (NavigationWindow)this.Parent;
            navigationWindow.Hide();
        }
        private void Exit(object sender, RoutedEventArgs e)
        {
            OSCManager.SendOffset = true;
            NavigationWindow navigationWindow = (NavigationWindow)this.Parent;
            navigationWindow.Hide();
        }
    }

}
