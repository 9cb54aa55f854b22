namespace VelbeDor.Setting
{
    public class OSCManager
    {
        /// <summary>The app's language: "0" Chinese, "1" English, "2" Japanese.</summary>
        public static string LanguageIndex = "0";
    }
}
