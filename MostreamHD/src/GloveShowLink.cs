using VelbeDor.Setting;

namespace MostreamHD
{
    public static class GloveShowLink
    {
        /// <summary>The app's language: 0 Chinese, 1 English, 2 Japanese (OSCManager.LanguageIndex; -1 if not a number).</summary>
        public static int IsEng => int.TryParse(OSCManager.LanguageIndex, out var i) ? i : -1;
    }
}
