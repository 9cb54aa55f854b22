using System.Linq;
using System.Net.NetworkInformation;

namespace VelbeDor.Utils
{
    public static class Wifi
    {
        /// <summary>True when a wireless network interface is up.</summary>
        public static bool IsWifiSsidExists()
        {
            return NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 && n.OperationalStatus == OperationalStatus.Up);
        }
    }
}
