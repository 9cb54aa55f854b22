using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using VelbeDor.Views.Controller;

namespace VelbeDor.Setting
{
    /// <summary>
    /// One button per ControllerWindow page, in the page index order of ControllerWindow.Init.
    /// </summary>
    public partial class HandSettingWindow : Window
    {
        private static readonly string[] PageKeys =
        {
            "HandSetting_Controller", "HandSetting_ControllerSetting", "HandSetting_VibrationFeedback",
            "HandSetting_VRSetting", "HandSetting_FirmwareSetting", "HandSetting_GeneralSetting"
        };

        private readonly ControllerWindow _controllerWindow;

        public HandSettingWindow(ControllerWindow controllerWindow)
        {
            InitializeComponent();
            _controllerWindow = controllerWindow;
            Reload();
        }

        /// <summary>Reads the title and button texts again, after the language has changed.</summary>
        public void Reload()
        {
            Title = (string)FindResource("HandSetting_Title");
            for (int i = 0; i < PageKeys.Length; i++)
            {
                ((Button)PagesPanel.Children[i]).Content = FindResource(PageKeys[i]);
            }
        }

        private void Page_Click(object sender, RoutedEventArgs e)
        {
            _controllerWindow.Init(this, PagesPanel.Children.IndexOf((Button)sender));
            _controllerWindow.Show();
            _controllerWindow.Activate();
        }

        /// <summary>Closing hides, so MainWindow can show this window again.</summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            Hide();
            e.Cancel = true;
        }
    }
}
