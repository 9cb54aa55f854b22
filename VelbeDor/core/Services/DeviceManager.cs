using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using VelbeDor.Interfaces;
using VelbeDor.Models;
using VelbeDor.Services.Uart;

namespace VelbeDor.Services
{
    /// <summary>
    /// Finds the receivers among the serial ports (a port whose device answers the info command with
    /// its side) and keeps them open; lists the gloves plugged in by USB.
    /// </summary>
    public class DeviceManager : IDeviceManager
    {
        private readonly CalibrationManager _calibrationManager;
        private readonly DeviceModel[] _devices = new DeviceModel[2];
        private readonly HashSet<string> _notReceivers = new HashSet<string>();
        private readonly bool[] _vibrationEnable = new bool[2];
        private readonly Timer _scanTimer;

        /// <summary>Scans at once and every 2 s after, so the gloves are read from the start.</summary>
        public DeviceManager(CalibrationManager calibrationManager)
        {
            _calibrationManager = calibrationManager;
            _scanTimer = new Timer(state => Scan(), null, 0, 2000);
        }

        /// <summary>USB serial devices by their PnP name, leaving out the receivers' ports.</summary>
        public string[] GetGloveNames()
        {
            Scan();
            return HardwareInfo.GetHardwareInfo(HardwareInfo.HardwareEnum.Win32_PnPEntity, "Name", "USB")
                .Where(name => name.Contains("(COM") && !_devices.Any(d => d?.serialPort != null && name.Contains("(" + d.serialPort.PortName + ")")))
                .ToArray();
        }

        public List<DeviceModel> GetDevices()
        {
            Scan();
            return _devices.ToList();
        }

        public void SetVibrationEnable(HandType hand, bool enable)
        {
            _vibrationEnable[(int)hand] = enable;
        }

        /// <summary>Sends a vibration to the hand's glove through its receiver, if enabled.</summary>
        public void SendVibration(HandType hand, int mode, int strength, int duration)
        {
            if (_vibrationEnable[(int)hand])
                _devices[(int)hand]?.Pc2Mcu_SendVibration(mode, strength, duration);
        }

        /// <summary>Drops closed receivers, closing their ports, and tries each serial port not yet known.</summary>
        private void Scan()
        {
            lock (_devices)
            {
                for (int i = 0; i < _devices.Length; i++)
                {
                    if (_devices[i] != null && _devices[i].IsClosed)
                    {
                        // Closed, so the port can be opened again.
                        _devices[i].Close();
                        _devices[i] = null;
                    }
                }
                string[] ports = SerialPort.GetPortNames();
                _notReceivers.IntersectWith(ports);
                foreach (string port in ports.Except(_notReceivers))
                {
                    if (_devices.Any(d => d?.serialPort?.PortName == port))
                        continue;
                    try
                    {
                        var device = new DeviceModel(port, _calibrationManager);
                        if (!Add(device))
                        {
                            device.Close();
                            _notReceivers.Add(port);
                        }
                    }
                    catch (Exception)
                    {
                        // Held by another program (a glove's port held by the window, for one).
                        _notReceivers.Add(port);
                    }
                }
            }
        }

        /// <summary>Asks the device for its state and takes it into its side's slot once it has answered.</summary>
        internal bool Add(DeviceModel device)
        {
            device.Send(UartProtocol.Frame(UartProtocol.CmdInfo));
            for (int i = 0; i < 10 && device.Hand == null; i++)
                Thread.Sleep(50);
            if (device.Hand == null)
                return false;
            _devices[(int)device.Hand.Value] = device;
            return true;
        }
    }
}
