using System.Configuration;

namespace VelbeDor.Extensions
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>Host of the update server (a bare host name or address).</summary>
        public static string IP = ConfigurationManager.AppSettings["UpdateServerIP"] ?? "127.0.0.1";

        /// <summary>Whether the controller module is on; the window keeps it and its setting in step.</summary>
        public static bool isControllerModule = bool.TryParse(ConfigurationManager.AppSettings["Controller_Module"], out bool on) && on;
    }
}
