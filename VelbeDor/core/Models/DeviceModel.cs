using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using VelbeDor.Services;
using static VelbeDor.Services.Uart.UartProtocol;

namespace VelbeDor.Models
{
    /// <summary>
    /// One USB receiver: its serial port, what it reports (UartProtocol) and the commands sent to it.
    /// A background reader keeps the fields current and hands the glove's input to CalibrationManager.
    /// </summary>
    public class DeviceModel
    {
        /// <summary>While true the reader leaves the port to the dialog that set it.</summary>
        public volatile bool isLock;
        public SerialPort serialPort;
        public HandConnectStatus HandConnectStatus;
        public string DeviceName, SerialNum, FirmwareVersion;
        public string FirmwareVersionGlove = NoGlove;
        public int Channel, RssiValue;

        /// <summary>The receiver's side, null until it has reported it.</summary>
        internal HandType? Hand;

        internal volatile bool IsClosed;

        private readonly Stream _stream;
        private readonly CalibrationManager _calibrationManager;
        private bool? _thumbOn; // last thumb state this receiver reported

        /// <summary>Talks to a receiver through <paramref name="stream"/> (the serial port's stream in the program).</summary>
        public DeviceModel(Stream stream, CalibrationManager calibrationManager) : this(null, stream, calibrationManager)
        {
        }

        /// <summary>Opens the receiver's port, 115200 8N1; a dialog that locks it reads lines with a 1 s timeout.</summary>
        public DeviceModel(string portName, CalibrationManager calibrationManager)
            : this(Open(new SerialPort(portName, 115200, Parity.None, 8, StopBits.One) { DtrEnable = true, ReadTimeout = 1000 }), null, calibrationManager)
        {
        }

        internal DeviceModel(SerialPort port, Stream stream, CalibrationManager calibrationManager)
        {
            serialPort = port;
            _stream = stream ?? port.BaseStream;
            _calibrationManager = calibrationManager;
            new Thread(ReadLoop) { IsBackground = true }.Start();
        }

        private static SerialPort Open(SerialPort port)
        {
            port.Open();
            return port;
        }

        public void Pc2Mcu_EnterPairingMode() => Send(Frame(CmdPairing));

        public void Pc2Mcu_StopReceive(int stop) => Send(Frame(CmdStopReceive, (byte)stop));

        public void Pc2Mcu_SetChannel(short channel) => Send(Frame(CmdSetChannel, (byte)channel));

        public void Pc2Mcu_SendVibration(int mode, int strength, int duration) => Send(Frame(CmdVibration, (byte)mode, (byte)strength, (byte)duration));

        internal void Send(byte[] frame)
        {
            try
            {
                lock (_stream)
                    _stream.Write(frame, 0, frame.Length);
            }
            catch (Exception)
            {
                IsClosed = true;
            }
        }

        internal void Close()
        {
            try
            {
                _stream.Dispose();
            }
            catch (Exception)
            {
                // A port whose device is gone can throw here; its handle is closed all the same.
            }
        }

        private void ReadLoop()
        {
            var line = new StringBuilder();
            var buffer = new byte[256];
            while (true)
            {
                int n = 0;
                try
                {
                    // A port is read only when bytes wait, so that a lock set meanwhile takes none.
                    if (isLock || serialPort?.BytesToRead == 0)
                    {
                        Thread.Sleep(20);
                        continue;
                    }
                    // A port is read through SerialPort, which first gives the bytes a dialog's ReadLine left in its buffer.
                    n = serialPort != null ? serialPort.Read(buffer, 0, buffer.Length) : _stream.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    // A quiet second is not a lost port.
                    continue;
                }
                catch (Exception)
                {
                    // The port is gone: n stays 0 and the reader ends.
                }
                if (n == 0)
                    break;
                for (int i = 0; i < n; i++)
                {
                    if (buffer[i] != '\n')
                        line.Append((char)buffer[i]);
                    else
                    {
                        Apply(ParseReport(line.ToString()));
                        line.Clear();
                    }
                }
            }
            IsClosed = true;
        }

        private void Apply(Dictionary<string, string> report)
        {
            if (report == null)
                return;
            if (report.TryGetValue("hand", out string v)) Hand = v == "R" ? HandType.Right : HandType.Left;
            if (report.TryGetValue("name", out v)) DeviceName = v;
            if (report.TryGetValue("sn", out v)) SerialNum = v;
            if (report.TryGetValue("version", out v)) FirmwareVersion = v;
            if (report.TryGetValue("glove", out v)) FirmwareVersionGlove = v;
            if (report.ContainsKey("channel")) Channel = (int)Number(report, "channel");
            if (report.ContainsKey("rssi")) RssiValue = (int)Number(report, "rssi");
            if (report.ContainsKey("link")) HandConnectStatus = (HandConnectStatus)(int)Number(report, "link");
            if (report.ContainsKey("thumb") && Hand.HasValue)
            {
                // Only a change is handed on, so a line sent for another value leaves the box's choice.
                bool thumbOn = Number(report, "thumb") != 0;
                if (thumbOn != _thumbOn)
                    _calibrationManager.SetThumbOn(Hand.Value, thumbOn);
                _thumbOn = thumbOn;
            }
            if (report.ContainsKey("joyX") && Hand.HasValue)
            {
                _calibrationManager.SetGloveInputData(Hand.Value, new GloveInputData
                {
                    joyX = Number(report, "joyX"),
                    joyY = Number(report, "joyY"),
                    joyButton = Number(report, "joy") != 0,
                    aButton = Number(report, "a") != 0,
                    bButton = Number(report, "b") != 0,
                    menu = Number(report, "menu") != 0,
                    trackpad = Number(report, "pad"),
                    trigger = Number(report, "trigger"),
                    grab = Number(report, "grab")
                });
            }
        }
    }
}
