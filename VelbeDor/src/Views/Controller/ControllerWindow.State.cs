using AutoUpdaterDotNET;
using System;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Button = System.Windows.Controls.Button;
using Image = System.Windows.Controls.Image;

namespace VelbeDor.Views.Controller
{
    /// <summary>
    /// ControllerWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ControllerWindow : Window
    {
        // calibration init value
        private static double standby { get; set; } = 0;

        // Driver Type Initialize
        private static bool OSC_Checker { get; set; } = true;
        /// <summary>
        /// Both output protocols start enabled. Being static, the toggles are shared by every
        /// ControllerWindow and keep their values after the window closes, until the process exits.
        /// </summary>
        private static bool VMC_Checker { get; set; } = true;

        // Button Color Initialize
        private static Uri InputNormal { get; set; } = new Uri(@"/Views/Styles/InputTextNormal.xaml", UriKind.Relative);
        /// <summary>
        /// Relative URIs resolve against the application's own resources, so moving or renaming a
        /// style file breaks its path here.
        /// </summary>
        private static Uri InputWarning { get; set; } = new Uri(@"/Views/Styles/InputTextWarning.xaml", UriKind.Relative);

        // Initialize flag between mainWindow.MainFrame Changed.
        private static bool InPage = false;

        // Upload Firmware Change.
        private static readonly HttpClient httpClient = new HttpClient();

        // Dropdown SelectionIndex Initialize
        private static int SelectionIndex = 0;

        // Firmware Update is ongoing check flag.
        public static bool isFirmwareUpdating = false;
    }
}
