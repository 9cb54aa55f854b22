using System;
using System.Configuration;
using System.Linq;
using System.Windows;
using VelbeDor.Services;
using VelbeDor.Setting;

namespace VelbeDor
{
    /// <summary>
    /// Loads the language chosen in the settings, creates the managers once and shows MainWindow.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>The language settings in LanguageIndex order: "0", "1", "2".</summary>
        private static readonly string[] Languages = { "zh-CN", "en-US", "ja-JP" };

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            int index = Math.Max(0, Array.IndexOf(Languages, ConfigurationManager.AppSettings["Language"]));
            OSCManager.LanguageIndex = index.ToString();
            // All three are merged, the chosen one last so its texts win; the language page moves
            // another one to the end to switch.
            foreach (string language in Languages.Where(l => l != Languages[index]).Append(Languages[index]))
            {
                Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("/Languages/" + language + ".xaml", UriKind.Relative) });
            }

            var calibrationManager = new CalibrationManager();
            var deviceManager = new DeviceManager(calibrationManager);
            new OSCManager(calibrationManager);
            new MainWindow(calibrationManager, deviceManager).Show();
        }
    }
}
