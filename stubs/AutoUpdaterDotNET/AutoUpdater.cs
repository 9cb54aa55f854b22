// Stand-in for the auto-updater library (namespace AutoUpdaterDotNET), written from the app's one caller:
// DownloadPath, Start(url) and ReportErrors (set right after Start, so the check runs in the background).
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;

namespace AutoUpdaterDotNET
{
    public static class AutoUpdater
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>Folder the newer installer is downloaded into.</summary>
        public static string DownloadPath;

        /// <summary>Show a message box when the check or the download fails.</summary>
        public static bool ReportErrors;

        /// <summary>
        /// Reads the update XML at <paramref name="url"/> (&lt;item&gt;&lt;version&gt;1.2.3.0&lt;/version&gt;&lt;url&gt;...&lt;/url&gt;&lt;/item&gt;);
        /// when its version is newer than the running app's, downloads that file into DownloadPath and starts it.
        /// </summary>
        public static async void Start(string url)
        {
            try
            {
                await Update(url);
            }
            catch (Exception ex)
            {
                if (ReportErrors)
                {
                    MessageBox.Show(ex.Message, "Update", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private static async Task Update(string url)
        {
            XElement item = XElement.Parse(await Client.GetStringAsync(url));
            Version version = Version.Parse(((string)item.Element("version")).Trim());
            Uri download = new Uri((string)item.Element("url"));
            if (version.CompareTo((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version) <= 0)
            {
                return;
            }
            string file = Path.Combine(DownloadPath ?? Path.GetTempPath(), Path.GetFileName(download.LocalPath));
            using (Stream source = await Client.GetStreamAsync(download))
            using (FileStream target = File.Create(file))
            {
                await source.CopyToAsync(target);
            }
            Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
        }
    }
}
