using System;
using System.Buffers.Binary;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using VelbeDor.Extensions;
using VelbeDor.Models;
using VelbeDor.Services;

namespace VelbeDor.Setting
{
    /// <summary>
    /// Sends both gloves' input as OSC 1.0 messages over UDP, every 20 ms to each started output:
    /// OSC to /VelbeDor/{Left|Right}/{control} (x, y, pressed), VMC to /VMC/Ext/Con; the controls
    /// only while the controller module is on.
    /// </summary>
    public class OSCManager
    {
        public enum ConnectType
        {
            VMC,
            OSC
        }

        /// <summary>The app's language: "0" Chinese, "1" English, "2" Japanese.</summary>
        public static string LanguageIndex = "0";

        /// <summary>Set after a calibration: the next round also sends the calibration, then it clears.</summary>
        public static bool SendOffset;

        public static OSCManager Instance;

        private static readonly ConnectType[] Types = { ConnectType.VMC, ConnectType.OSC };
        private readonly CalibrationManager _calibrationManager;
        private readonly IPEndPoint[] _endPoints = new IPEndPoint[2];
        private readonly bool[] _started = new bool[2];
        private readonly UdpClient _udp = new UdpClient();
        private readonly Timer _timer;

        /// <summary>Reads back the saved outputs; one saved as on starts again.</summary>
        public OSCManager(CalibrationManager calibrationManager)
        {
            _calibrationManager = calibrationManager;
            Instance = this;
            foreach (ConnectType type in Types)
            {
                int.TryParse(ConfigurationManager.AppSettings[type + "_Port"], out int port);
                SetConnectParam(type, ConfigurationManager.AppSettings[type + "_IP"], port);
                bool.TryParse(ConfigurationManager.AppSettings[type + "_Enable"], out bool enable);
                if (enable && _endPoints[(int)type] != null)
                    StartSend(type);
            }
            _timer = new Timer(_ => SendRound(), null, 0, 20);
        }

        /// <summary>True for a dotted IPv4 address, four numbers 0..255.</summary>
        public bool IsValidIP(string ip)
        {
            string[] parts = ip?.Split('.');
            return parts?.Length == 4 && parts.All(p => byte.TryParse(p, NumberStyles.None, CultureInfo.InvariantCulture, out _));
        }

        public void SetConnectParam(ConnectType type, string ip, int port)
        {
            _endPoints[(int)type] = IsValidIP(ip) && port > 0 && port <= 65535 ? new IPEndPoint(IPAddress.Parse(ip), port) : null;
        }

        public void StartSend(ConnectType type) => _started[(int)type] = true;

        public void StopSend(ConnectType type) => _started[(int)type] = false;

        /// <summary>Saves each output's address, port and on/off state in the app settings.</summary>
        public void DataWrite()
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            foreach (ConnectType type in Types)
            {
                IPEndPoint endPoint = _endPoints[(int)type];
                Write(config, type + "_IP", endPoint?.Address.ToString() ?? "");
                Write(config, type + "_Port", endPoint?.Port.ToString() ?? "");
                Write(config, type + "_Enable", _started[(int)type] ? "true" : "false");
            }
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
        }

        private static void Write(Configuration config, string key, string value)
        {
            if (config.AppSettings.Settings[key] == null)
                config.AppSettings.Settings.Add(key, value);
            else
                config.AppSettings.Settings[key].Value = value;
        }

        private void SendRound()
        {
            lock (_udp)
            {
                if (!Types.Any(t => _started[(int)t] && _endPoints[(int)t] != null))
                    return;
                bool offset = SendOffset;
                SendOffset = false;
                int status = _calibrationManager.GetCalibrationStatus();
                foreach (ConnectType type in Types)
                {
                    IPEndPoint endPoint = _endPoints[(int)type];
                    if (!_started[(int)type] || endPoint == null)
                        continue;
                    bool osc = type == ConnectType.OSC;
                    try
                    {
                        if (offset)
                            Send(endPoint, osc ? Message("/VelbeDor/Calibration", status, _calibrationManager.GetCalibrationCount()) : Message("/VMC/Ext/OK", 1, status));
                        if (!ServiceCollectionExtensions.isControllerModule)
                            continue;
                        foreach (HandType hand in new[] { HandType.Left, HandType.Right })
                        {
                            GloveInputData d = _calibrationManager.GetGloveInputData(hand);
                            var controls = new (string name, bool on, bool axis, float x, float y)[]
                            {
                                ("Joy", d.joyButton, true, d.joyX, d.joyY), ("A", d.aButton, false, 0, 0), ("B", d.bButton, false, 0, 0),
                                ("Menu", d.menu, false, 0, 0), ("Trigger", d.trgButton, true, d.trigger, 0),
                                ("Grab", d.grabTouch, true, d.grab, 0), ("Trackpad", d.trackpad_touch, true, d.trackpad, 0)
                            };
                            foreach (var c in controls)
                            {
                                Send(endPoint, osc
                                    ? Message($"/VelbeDor/{hand}/{c.name}", c.x, c.y, c.on ? 1 : 0)
                                    : Message("/VMC/Ext/Con", c.on ? 1 : 0, c.name, hand == HandType.Left ? 1 : 0, 0, c.axis ? 1 : 0, c.x, c.y, 0f));
                            }
                        }
                    }
                    catch (SocketException)
                    {
                        // Nobody listening there: the next round tries again.
                    }
                }
            }
        }

        private void Send(IPEndPoint endPoint, byte[] message) => _udp.Send(message, message.Length, endPoint);

        /// <summary>An OSC 1.0 message with int, float and string arguments.</summary>
        internal static byte[] Message(string address, params object[] args)
        {
            var ms = new MemoryStream();
            WriteString(ms, address);
            WriteString(ms, "," + string.Concat(args.Select(a => a is int ? 'i' : a is float ? 'f' : 's')));
            foreach (object a in args)
            {
                var b = new byte[4];
                if (a is string s)
                {
                    WriteString(ms, s);
                    continue;
                }
                if (a is int i)
                    BinaryPrimitives.WriteInt32BigEndian(b, i);
                else
                    BinaryPrimitives.WriteSingleBigEndian(b, (float)a);
                ms.Write(b);
            }
            return ms.ToArray();
        }

        /// <summary>ASCII, a terminating zero, then zeros to a multiple of four bytes.</summary>
        private static void WriteString(MemoryStream ms, string s)
        {
            byte[] b = Encoding.ASCII.GetBytes(s);
            ms.Write(b);
            ms.Write(new byte[4 - b.Length % 4]);
        }
    }
}
