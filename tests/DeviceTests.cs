using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using VelbeDor.Models;
using VelbeDor.Services;
using VelbeDor.Services.Uart;
using Xunit;

namespace VelbeDor.Tests
{
    public class DeviceTests
    {
        private static CalibrationManager Cm() => new CalibrationManager(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));

        /// <summary>A connected loopback pair: the device's stream and the fake receiver's end.</summary>
        private static (Stream device, Stream receiver) Pair()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var client = new TcpClient();
            client.Connect((IPEndPoint)listener.LocalEndpoint);
            var receiver = listener.AcceptTcpClient().GetStream();
            listener.Stop();
            receiver.ReadTimeout = 5000;
            return (client.GetStream(), receiver);
        }

        private static byte[] Read(Stream s, int count)
        {
            var b = new byte[count];
            s.ReadExactly(b);
            return b;
        }

        private static void Write(Stream s, string text) => s.Write(Encoding.ASCII.GetBytes(text));

        [Fact]
        public void FramesFollowTheGlovesCommand()
        {
            Assert.Equal(new byte[] { 0x44, 0x59, 0x04, 0xFF }, UartProtocol.Frame(UartProtocol.CmdInfo));
            Assert.Equal(new byte[] { 0x44, 0x59, 0x08, 2, 10, 10, 0xFF }, UartProtocol.Frame(UartProtocol.CmdVibration, 2, 10, 10));
        }

        [Theory]
        [InlineData("name=UDRX0123,channel=3,rssi=52\r", true)]
        [InlineData("channel3", false)]
        [InlineData("=3", false)]
        [InlineData("channel=3,rssi=abc", false)]
        [InlineData("", false)]
        public void ReportsParseOrAreRejected(string line, bool valid)
        {
            var report = UartProtocol.ParseReport(line);
            Assert.Equal(valid, report != null);
            if (valid)
                Assert.Equal(52, UartProtocol.Number(report, "rssi"));
        }

        [Fact]
        public void DeviceTakesTheReceiversReportsAndSendsCommands()
        {
            var cm = Cm();
            var (stream, receiver) = Pair();
            var device = new DeviceModel(stream, cm);
            Write(receiver, "hand=R,name=UDRX0123,sn=DR000123R9,version=1.0.2,channel=3,rssi=52,link=3,glove=0.0.5\r\n"
                + "joyX=0.5,joyY=0,joy=1,a=0,b=1,menu=0,pad=0,trigger=0.6,grab=0.1\r\nrssi=x,channel=9\r\nchannel=4\r\n");
            WaitFor(() => device.Channel == 4);

            Assert.Equal(4, device.Channel);
            Assert.Equal(52, device.RssiValue);
            Assert.Equal(HandType.Right, device.Hand);
            Assert.Equal(("UDRX0123", "DR000123R9", "1.0.2", "0.0.5"), (device.DeviceName, device.SerialNum, device.FirmwareVersion, device.FirmwareVersionGlove));
            Assert.True(device.HandConnectStatus >= HandConnectStatus.Unknown);
            var input = cm.GetGloveInputData(HandType.Right);
            Assert.Equal(0.5f, input.joyX);
            Assert.True(input.joyButton && input.bButton && !input.aButton && input.trgButton && !input.grabTouch);

            device.Pc2Mcu_SetChannel(2);
            device.Pc2Mcu_StopReceive(1);
            Assert.Equal(new byte[] { 0x44, 0x59, 0x07, 2, 0xFF, 0x44, 0x59, 0x06, 1, 0xFF }, Read(receiver, 10));
        }

        [Fact]
        public void ReportedThumbChangeReachesTheManagerAndGatesTheStick()
        {
            var cm = Cm();
            var (stream, receiver) = Pair();
            var device = new DeviceModel(stream, cm);
            Write(receiver, "hand=L,thumb=0\r\njoyX=0.5,joyY=0,joy=1\r\nchannel=2\r\n");
            WaitFor(() => device.Channel == 2);
            Assert.False(cm.GetThumOn(HandType.Left));
            var input = cm.GetGloveInputData(HandType.Left);
            Assert.Equal(0f, input.joyX);
            Assert.False(input.joyButton);

            // The box turns it on; a line repeating the receiver's old state does not undo that.
            cm.SetThumbOn(HandType.Left, true);
            Write(receiver, "thumb=0,channel=3\r\n");
            WaitFor(() => device.Channel == 3);
            Assert.True(cm.GetThumOn(HandType.Left));
            input = cm.GetGloveInputData(HandType.Left);
            Assert.Equal(0.5f, input.joyX);
            Assert.True(input.joyButton);
        }

        private static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 5000)
                Thread.Sleep(10);
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int posix_openpt(int flags);

        [DllImport("libc")]
        private static extern int grantpt(int fd);

        [DllImport("libc")]
        private static extern int unlockpt(int fd);

        [DllImport("libc")]
        private static extern IntPtr ptsname(int fd);

        [Fact]
        public void ReaderGoesOnAfterADialogsReadLineAndAQuietSecond()
        {
            // A receiver on a pseudo terminal, its other end a serial port as the device opens it, less DTR (no pty has it).
            int master = posix_openpt(2 | 0x100); // O_RDWR | O_NOCTTY
            Assert.True(master >= 0 && grantpt(master) == 0 && unlockpt(master) == 0);
            using var receiver = new FileStream(new SafeFileHandle((IntPtr)master, true), FileAccess.ReadWrite, 1);
            var port = new SerialPort(Marshal.PtrToStringAnsi(ptsname(master)), 115200, Parity.None, 8, StopBits.One) { ReadTimeout = 1000 };
            port.Open();
            var cm = Cm();
            var device = new DeviceModel(port, null, cm);
            Write(receiver, "hand=L,channel=1\r\n");
            WaitFor(() => device.Channel == 1);

            // A dialog locks the port and reads one line; the next one waits in SerialPort's buffer.
            device.isLock = true;
            Write(receiver, "channel=2\r\nchannel=3\r\n");
            Thread.Sleep(200);
            Assert.Equal("channel=2\r", device.serialPort.ReadLine());
            device.isLock = false;
            WaitFor(() => device.Channel == 3);
            Assert.Equal(3, device.Channel);

            Thread.Sleep(1500);
            Write(receiver, "channel=4\r\n");
            WaitFor(() => device.Channel == 4);
            Assert.Equal(4, device.Channel);
            device.Close();
        }

        [Fact]
        public void VibrationIsSentOnlyWhileEnabled()
        {
            var cm = Cm();
            var (stream, receiver) = Pair();
            Write(receiver, "hand=L\r\n");
            var manager = new DeviceManager(cm);
            Assert.True(manager.Add(new DeviceModel(stream, cm)));
            Assert.Equal(UartProtocol.Frame(UartProtocol.CmdInfo), Read(receiver, 4));

            manager.SendVibration(HandType.Left, 2, 10, 10);
            manager.SetVibrationEnable(HandType.Left, true);
            manager.SendVibration(HandType.Left, 1, 10, 10);
            manager.SetVibrationEnable(HandType.Left, false);
            manager.SendVibration(HandType.Left, 2, 10, 10);

            Assert.Equal(UartProtocol.Frame(UartProtocol.CmdVibration, 1, 10, 10), Read(receiver, 7));
            receiver.ReadTimeout = 300;
            Assert.Throws<IOException>(() => receiver.ReadByte());
        }
    }
}
