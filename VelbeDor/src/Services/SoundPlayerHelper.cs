using System;
using System.Media;
using VelbeDor.Setting;

namespace VelbeDor.Services
{
    public static class SoundPlayerHelper
    {
        /// <summary>
        /// Starts the voice prompt Icons/Media/{name}_{zh|en|jp}.wav for the app's language, as the
        /// calibration pages do; playback runs on its own, so this returns at once.
        /// </summary>
        public static void PlayCalibrationSoundAsync(string name)
        {
            string suffix;
            switch (OSCManager.LanguageIndex)
            {
                case "0": suffix = "zh"; break;
                case "1": suffix = "en"; break;
                case "2": suffix = "jp"; break;
                default: return;
            }
            SoundPlayer player = new SoundPlayer(AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/" + name + "_" + suffix + ".wav");
            player.LoadAsync();
            player.Play();
        }
    }
}
