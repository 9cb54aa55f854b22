using Newtonsoft.Json;
using VelbeDor.Utils;

namespace VelbeDor.Setting
{
    public static class UpdateNotification
    {
        /// <summary>
        /// Tells the local driver service the app's language (LanguageIndex: "0" Chinese, "1" English,
        /// "2" Japanese), through the same settings endpoint as the other settings.
        /// </summary>
        public static void NotifyLanguageChanged()
        {
            string json = JsonConvert.SerializeObject(new { language = new { index = OSCManager.LanguageIndex } });
            _ = HttpRequestHelper.Post("http://127.0.0.1:53060/lorritra_settings", json);
        }
    }
}
