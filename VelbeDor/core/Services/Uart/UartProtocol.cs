using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace VelbeDor.Services.Uart
{
    /// <summary>
    /// The receiver's serial protocol, on the model of the glove's info command 44 59 04 FF.
    /// PC to receiver: 0x44 0x59, the command byte, its argument bytes (each below 0xFF), 0xFF.
    /// Receiver to PC: CRLF text lines of comma-separated key=value pairs. CmdInfo is answered with a
    /// state line, and the receiver sends one again whenever a value changes:
    /// hand=L|R, name, sn, version (receiver), channel (1-based), rssi (positive magnitude),
    /// link (HandConnectStatus as a number), glove (glove firmware, "99.99.99" = no glove),
    /// thumb (the glove's thumb switch: 1 on, 0 off).
    /// Each glove input is one line: joyX, joyY (raw stick), joy, a, b, menu (1 = pressed),
    /// pad, trigger, grab (0..1).
    /// </summary>
    public static partial class UartProtocol
    {
        public const byte CmdInfo = 0x04, CmdPairing = 0x05, CmdStopReceive = 0x06, CmdSetChannel = 0x07, CmdVibration = 0x08;

        /// <summary>Glove firmware reported while no glove is linked.</summary>
        public const string NoGlove = "99.99.99";

        private static readonly string[] TextKeys = { "hand", "name", "sn", "version", "glove" };

        public static byte[] Frame(byte command, params byte[] args)
        {
            return new byte[] { 0x44, 0x59, command }.Concat(args).Append((byte)0xFF).ToArray();
        }

        /// <summary>The line's pairs, or null when it is malformed: a pair without '=' or a key,
        /// or a value that is not a number where a number is expected.</summary>
        public static Dictionary<string, string> ParseReport(string line)
        {
            var report = new Dictionary<string, string>();
            foreach (string pair in line.TrimEnd('\r').Split(','))
            {
                int i = pair.IndexOf('=');
                if (i < 1)
                    return null;
                string key = pair.Substring(0, i), value = pair.Substring(i + 1);
                if (!TextKeys.Contains(key) && !float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                    return null;
                report[key] = value;
            }
            return report;
        }

        /// <summary>A numeric value of a parsed report, 0 when absent.</summary>
        public static float Number(Dictionary<string, string> report, string key)
        {
            return report.TryGetValue(key, out string value) ? float.Parse(value, CultureInfo.InvariantCulture) : 0;
        }
    }
}
