using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.Ports;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using VelbeDor.Extensions;
using VelbeDor.Models;
using VelbeDor.Services.Uart;
using VelbeDor.Views.Controller;

namespace VelbeDor.Views.Setting
{
    /// <summary>
    /// Fetches a firmware image from the update server and sends it to a receiver or a glove in
    /// UartProtocol frames, showing the progress and then the result.
    /// </summary>
    public partial class FirmwareUpdateSubWindow : Window
    {
        private static readonly HttpClient httpClient = new HttpClient();
        private DeviceModel _device;
        private bool _isUpdating;

        public FirmwareUpdateSubWindow()
        {
            InitializeComponent();
        }

        /// <summary>Updates the receiver <paramref name="device"/>, locked by the caller.</summary>
        public void Init(DeviceModel device, bool isLeft)
        {
            _device = device;
            Update(device.serialPort, "receiver", 0);
        }

        /// <summary>Updates the glove plugged in by USB on <paramref name="port"/>.</summary>
        public void Init(SerialPort port, bool isLeft, bool viaReceiver)
        {
            Init(port, isLeft, viaReceiver, null);
        }

        /// <summary>Updates a glove; with <paramref name="viaReceiver"/> through the port of its receiver
        /// <paramref name="device"/>, locked by the caller.</summary>
        public void Init(SerialPort port, bool isLeft, bool viaReceiver, DeviceModel device)
        {
            _device = device;
            Update(port, isLeft ? "left" : "right", (byte)(viaReceiver ? 1 : 0));
        }

        private async void Update(SerialPort port, string image, byte target)
        {
            _isUpdating = true;
            var progress = new Progress<int>(p =>
            {
                Progress_Update.Value = p;
                Text_Percent.Text = $"{p}%";
            });
            bool ok;
            try
            {
                byte[] firmware = await httpClient.GetByteArrayAsync($"https://{ServiceCollectionExtensions.IP}/lorritra/get_firmware_{image}");
                List<byte[]> frames = UartProtocol.FirmwareFrames(firmware, target);
                ok = await Task.Run(() => Send(port, frames, progress));
            }
            catch (Exception)
            {
                ok = false;
            }
            _isUpdating = false;
            Text_Status.SetResourceReference(TextBlock.TextProperty, ok ? "FirmwareUpdate_Succeed" : "FirmwareUpdate_Failed");
            Btn_Close.IsEnabled = true;
        }

        /// <summary>
        /// Sends the frames in turn, each to be answered by ack=its index within 3 s. False on a port
        /// error, a timeout or any other answer.
        /// </summary>
        private static bool Send(SerialPort port, List<byte[]> frames, IProgress<int> progress)
        {
            int readTimeout = port.ReadTimeout;
            try
            {
                // The receiver's reader lets go of a locked port within one of its 20 ms polls.
                Thread.Sleep(300);
                port.ReadTimeout = 3000;
                port.DiscardInBuffer();
                for (int i = 0; i < frames.Count; i++)
                {
                    port.Write(frames[i], 0, frames[i].Length);
                    var watch = Stopwatch.StartNew();
                    Dictionary<string, string> report;
                    do
                        report = UartProtocol.ParseReport(port.ReadLine());
                    while (report?.ContainsKey("ack") != true && watch.ElapsedMilliseconds < 3000);
                    if (report?.ContainsKey("ack") != true || UartProtocol.Number(report, "ack") != i)
                        return false;
                    progress.Report((i + 1) * 100 / frames.Count);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                port.ReadTimeout = readTimeout;
            }
        }

        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = _isUpdating;
        }

        /// <summary>Lets the firmware page's refresh and the receiver's reader go on.</summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            ControllerWindow.isFirmwareUpdating = false;
            if (_device != null)
                DialogHelper.Unlock(_device);
        }
    }
}
