using System.Collections.Generic;
using VelbeDor.Models;

namespace VelbeDor.Interfaces
{
    public interface IDeviceManager
    {
        /// <summary>PnP names of the gloves plugged in by USB, like "USB Serial Device (COM5)".</summary>
        string[] GetGloveNames();

        /// <summary>[left receiver, right receiver], null where absent.</summary>
        List<DeviceModel> GetDevices();
    }
}
