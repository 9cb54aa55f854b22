/*
 * Refreshes the four firmware panels of the controller window, the _1 to _4 controls, from two
 * sources in a fixed order. First each name from _DeviceManager.GetGloveNames() is reduced to the
 * serial port named in its parentheses, and a command is written to that port. The three-line
 * reply gives channel, serial and version, which fill the left (_2) or right (_4) glove panel and
 * set Glove_Port_Name_L/R and Glove_Channel_L/R. Then the models from _DeviceManager.GetDevices()
 * fill the _1 and _3 panels and may overwrite _2 and _4, since this pass runs later. Ports are
 * cached in GlovePort and stay open between calls, and Glove_Port_Name_L from an earlier call
 * decides which panel the one-device case clears. The method contains no await, so everything,
 * including serial reads of up to 5000 ms each, runs on the calling thread before the task is
 * returned.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Serilog.Events;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO.Pipes;
using System.IO.Ports;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using VelbeDor.Models;
using VelbeDor.Services;
using VelbeDor.Services.Uart;
using static System.Collections.Specialized.BitVector32;
using static VelbeDor.Services.Uart.UartProtocol;
using MessageBox = System.Windows.MessageBox;

namespace VelbeDor.Views.Controller
{
    public partial class ControllerWindow : Window, IComponentConnector, IStyleConnector
    {
        #region 对外核心方法

        /// <summary>
        /// 检查固件版本并更新手柄升级按钮显示状态
        /// 逻辑：遍历所有设备 → 对比当前版本与目标固件版本 → 控制升级按钮/检测文本显示
        /// </summary>
        private async Task CheckDeviceVersionsAsync()
        {
            // A glove whose read fails is skipped by its own catch. The empty catch below swallows
            // any other exception, leaves the panels as far as they got, and the returned task
            // still completes normally.
            try
            {
                // Runs before any panel text changes, with false, so it happens even when the
                // device list turns out empty or the outer catch later ends the refresh.
                UpdateDeviceButtons(false);
                // Each name is expected to hold a port name in parentheses; the loop below
                // extracts it and skips the name when it cannot.
                string[] deviceList = _DeviceManager.GetGloveNames();

                // With no glove names both glove panels, _2 and _4, are reset to dashes with the
                // gray disconnected text and icon; the later model pass may still fill them again.
                if (deviceList.Length == 0)
                {
                    this.Text_Name_2.Text = $"{this.FindResource("FirmwareUpdate_VRName")}-";
                    this.Text_SN_2.Text = $"{this.FindResource("FirmwareUpdate_SerialNum")}-";
                    this.Text_FirmwareVersion_2.Text = $"{this.FindResource("FirmwareUpdate_Version")}-";
                    this.Text_CheckUpdate_2.Visibility = Visibility.Hidden;
                    this.Text_Status_2.Text = $"{this.FindResource("FirmwareUpdate_Disconnected")}";
                    this.Text_Status_2.Foreground = new BrushConverter().ConvertFromString("#6F6F6F") as Brush;
                    this.Image_Status_2.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/link-icon-disconect-30x30@1x.png") as ImageSource;

                    this.Text_Name_4.Text = $"{this.FindResource("FirmwareUpdate_VRName")}-";
                    this.Text_SN_4.Text = $"{this.FindResource("FirmwareUpdate_SerialNum")}-";
                    this.Text_FirmwareVersion_4.Text = $"{this.FindResource("FirmwareUpdate_Version")}-";
                    this.Text_CheckUpdate_4.Visibility = Visibility.Hidden;
                    this.Text_Status_4.Text = $"{this.FindResource("FirmwareUpdate_Disconnected")}";
                    this.Text_Status_4.Foreground = new BrushConverter().ConvertFromString("#6F6F6F") as Brush;
                    this.Image_Status_4.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/link-icon-disconect-30x30@1x.png") as ImageSource;
                }
                // With a single name, the side is decided by the left port remembered from an
                // earlier call. For example, if Glove_Port_Name_L is "COM5" and the one name
                // contains "COM5", the right panel _4 is cleared; if Glove_Port_Name_L is still
                // empty, the left panel _2 is cleared instead.
                if (deviceList.Length == 1)
                {
                    if (!string.IsNullOrEmpty(Glove_Port_Name_L) && deviceList[0].Contains(Glove_Port_Name_L))
                    {
                        this.Text_Name_4.Text = $"{this.FindResource("FirmwareUpdate_VRName")}-";
                        this.Text_SN_4.Text = $"{this.FindResource("FirmwareUpdate_SerialNum")}-";
                        this.Text_FirmwareVersion_4.Text = $"{this.FindResource("FirmwareUpdate_Version")}-";
                        this.Text_CheckUpdate_4.Visibility = Visibility.Hidden;
                        this.Text_Status_4.Text = $"{this.FindResource("FirmwareUpdate_Disconnected")}";
                        this.Text_Status_4.Foreground = new BrushConverter().ConvertFromString("#6F6F6F") as Brush;
                        this.Image_Status_4.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/link-icon-disconect-30x30@1x.png") as ImageSource;
                    }
                    else
                    {
                        this.Text_Name_2.Text = $"{this.FindResource("FirmwareUpdate_VRName")}-";
                        this.Text_SN_2.Text = $"{this.FindResource("FirmwareUpdate_SerialNum")}-";
                        this.Text_FirmwareVersion_2.Text = $"{this.FindResource("FirmwareUpdate_Version")}-";
                        this.Text_CheckUpdate_2.Visibility = Visibility.Hidden;
                        this.Text_Status_2.Text = $"{this.FindResource("FirmwareUpdate_Disconnected")}";
                        this.Text_Status_2.Foreground = new BrushConverter().ConvertFromString("#6F6F6F") as Brush;
                        this.Image_Status_2.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/link-icon-disconect-30x30@1x.png") as ImageSource;
                    }
                }
                // Each glove is handled inside its own try, so a parse error or a serial timeout
                // on one port does not stop the others or the model pass after the loop.
                for (int i = 0; i < deviceList.Length; i++)
                {
                    try
                    {
                        string deviceName = deviceList[i];
                        // The port name is the text between the first '(' and the first ')'. For
                        // "Dev (COM7)" the brackets sit at 4 and 9, so Substring(5, 4) gives
                        // "COM7". Without brackets both indexes are -1, the length comes out as
                        // -1, and Substring throws into this glove's catch.
                        int bracketLeftIndex = deviceName.IndexOf('(');
                        int bracketRightIndex = deviceName.IndexOf(')');
                        string portName = deviceName.Substring(
                            bracketLeftIndex + 1,
                            bracketRightIndex - bracketLeftIndex - 1
                        );

                        // One SerialPort per port name is created at 115200 baud, 8N1, CRLF line
                        // ending, DTR on and a 5000 ms read timeout, then kept in GlovePort, so
                        // later calls reuse the same object instead of building a new one.
                        if (!GlovePort.ContainsKey(portName))
                        {
                            SerialPort port = new SerialPort(portName)
                            {
                                BaudRate = 115200,
                                Parity = Parity.None,
                                StopBits = StopBits.One,
                                DataBits = 8,
                                NewLine = "\r\n",
                                DtrEnable = true,
                                ReadTimeout = 5000
                            };
                            GlovePort.Add(portName, port);
                        }

                        // A cached port can be closed between calls, so it is reopened here; Open
                        // throws when the port is missing or held elsewhere, and that skips this
                        // glove.
                        if (!GlovePort[portName].IsOpen)
                        {
                            GlovePort[portName].Open();
                        }
                        // 发送固件信息命令
                        GlovePort[portName].Write(new byte[] { 0x44, 0x59, 0x04, 0xFF }, 0, 4);
                        // The reply is read as three CRLF-terminated lines. The first carries channel
                        // and serial, the second is read only to discard it, and the third carries the
                        // version. Each ReadLine waits up to the 5000 ms ReadTimeout, and a timeout
                        // throws into this glove's catch, which moves on to the next device.
                        string infoLine = GlovePort[portName].ReadLine();
                        GlovePort[portName].ReadLine(); 
                        string versionLine = GlovePort[portName].ReadLine();
                        // Only a first line containing "channel" is parsed; any other reply leaves
                        // this glove's panel as the earlier steps left it.
                        if (infoLine != null && infoLine.Contains("channel"))
                        {
                            // The first line is split into comma-separated key=value fields; the
                            // channel is the value of field 0, so a field 0 of "channel=3" gives
                            // "3".
                            string[] splits = infoLine.Split(',');
                            string channel = splits[0].Split('=')[1];
                            // The serial number is the value of field 2 when that field contains
                            // "DevS", otherwise the value of field 3; a line with too few fields,
                            // or a field without '=', throws into the catch.
                            string serialNumber = splits[2].Contains("DevS") ? splits[2].Split('=')[1] : splits[3].Split('=')[1];
                            // Takes the five characters that start six from the end, dropping the
                            // last character. A serial "ABCDEFGHIJ" (length 10) gives Substring(4,
                            // 5) = "EFGHI" and the device number "UDSTEFGHI"; a serial shorter
                            // than six characters throws.
                            string deviceNumber = "UDST" + serialNumber.Substring(serialNumber.Length - 6, 5);
                            // When the third line lacks "Version", firmware stays empty, and the
                            // version below does not parse.
                            string firmware = "";
                            if (versionLine != null && versionLine.Contains("Version"))
                            {
                                // The firmware text is whatever follows the first ':' in the first
                                // comma field of the third line, so "Version:V1.2.3,..." gives
                                // "V1.2.3".
                                firmware = versionLine.Split(',')[0].Split(':')[1];
                            }

                            // The side comes from the last character of the device number, which
                            // is the second-to-last character of the serial; only 'L' means left,
                            // and any other character, "UDSTEFGHI" included, takes the right-hand
                            // branch.
                            bool isLeft = deviceNumber.Last() == 'L';
                            if (isLeft)
                            {
                                // These fields are kept after the call, and Glove_Port_Name_L is
                                // what the one-device case above compares against on the next
                                // refresh.
                                Glove_Port_Name_L = portName;
                                // short.Parse throws on a non-numeric channel, which also skips
                                // this glove through its catch.
                                Glove_Channel_L = short.Parse(channel);
                                // The panel is first put into the yellow "checking" state with
                                // Btn_Update_2 disabled; only a parsed version below moves it on
                                // to a final state.
                                this.Text_Name_2.Text = $"{this.FindResource("FirmwareUpdate_VRName")}{deviceNumber}";
                                this.Text_SN_2.Text = $"{this.FindResource("FirmwareUpdate_SerialNum")}{serialNumber}";
                                this.Text_FirmwareVersion_2.Text = $"{this.FindResource("FirmwareUpdate_Version")}{firmware}";
                                this.Text_CheckUpdate_2.Visibility = Visibility.Visible;
                                this.Text_CheckUpdate_2.Text = $"{this.FindResource("Setting_Checking")}";
                                this.Text_CheckUpdate_2.Foreground = new BrushConverter().ConvertFromString("#F2C55C") as Brush;
                                Btn_Update_2.IsEnabled = false;

                                this.Text_Status_2.Text = $"{this.FindResource("FirmwareUpdate_Connected")}";
                                this.Text_Status_2.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;
                                this.Image_Status_2.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/link-icon-conect-30x230@1x.png") as ImageSource;
                                Version version;
                                // On failure version is null and, as for the right glove below, the
                                // panel stays at "checking" with Btn_Update_2 disabled.
                                Version.TryParse(firmware.Split('V').ElementAtOrDefault(1), out version);
                                // The version is the text after the first 'V', so "V1.2.3" splits
                                // into "" and "1.2.3". With a null version the lifted comparison
                                // is false, and so is the else-if. For a target of 1.3.0, 1.2.3
                                // compares lower and the update is offered. Because an unset build
                                // counts as lower, 1.2.3 still ranks above 1.2.
                                if (version?.CompareTo(targetVersion_Left) >= 0)
                                {
                                    Btn_Update_2.IsEnabled = false;
                                    this.Text_CheckUpdate_2.Visibility = Visibility.Visible;
                                    this.Text_CheckUpdate_2.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;
                                    this.Text_CheckUpdate_2.Text = $"{this.FindResource("Setting_LatestVersion")}";
                                }
                                else if (version != null)
                                {
                                    // Btn_Update_2 is enabled and made visible only when a parsed
                                    // version is below targetVersion_Left; nowhere in this method
                                    // is it hidden again.
                                    this.Text_CheckUpdate_2.Visibility = Visibility.Visible;
                                    this.Text_CheckUpdate_2.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;
                                    this.Text_CheckUpdate_2.Text = $"{this.FindResource("FirmwareUpdate_CanUpdate")}";
                                    Btn_Update_2.IsEnabled = true;
                                    Btn_Update_2.Visibility = Visibility.Visible;
                                }
                            }
                            else
                            {
                                // Same parsing as the left glove, but the port and channel are
                                // stored for the right side and the _4 controls are filled.
                                Glove_Port_Name_R = portName;
                                Glove_Channel_R = short.Parse(channel);
                                this.Text_Name_4.Text = $"{this.FindResource("FirmwareUpdate_VRName")}{deviceNumber}";
                                this.Text_SN_4.Text = $"{this.FindResource("FirmwareUpdate_SerialNum")}{serialNumber}";
                                this.Text_FirmwareVersion_4.Text = $"{this.FindResource("FirmwareUpdate_Version")}{firmware}";
                                this.Text_CheckUpdate_4.Visibility = Visibility.Visible;
                                this.Text_CheckUpdate_4.Foreground = new BrushConverter().ConvertFromString("#F2C55C") as Brush;
                                this.Text_CheckUpdate_4.Text = $"{this.FindResource("Setting_Checking")}";
                                Btn_Update_4.IsEnabled = false;

                                this.Text_Status_4.Text = $"{this.FindResource("FirmwareUpdate_Connected")}";
                                this.Text_Status_4.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;
                                this.Image_Status_4.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/link-icon-conect-30x230@1x.png") as ImageSource;

                                // The right glove exits through continue on a parse failure.
                                // Nothing else follows in this iteration, so the panel stays at
                                // "checking" just as the left one does. Debug.WriteLine only
                                // writes in builds where DEBUG is defined.
                                if (!Version.TryParse(firmware.Split('V').ElementAtOrDefault(1), out Version version))
                                {
                                    Debug.WriteLine($"[UI-Right] version parse failed: {firmware}");
                                    continue;
                                }
                                // At or above targetVersion_Right the button stays disabled and
                                // "latest" is shown; anything lower offers the update.
                                if (version.CompareTo(targetVersion_Right) >= 0)
                                {
                                    Btn_Update_4.IsEnabled = false;
                                    this.Text_CheckUpdate_4.Visibility = Visibility.Visible;
                                    this.Text_CheckUpdate_4.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;
                                    this.Text_CheckUpdate_4.Text = $"{this.FindResource("Setting_LatestVersion")}";
                                }
                                else
                                {
                                    this.Text_CheckUpdate_4.Visibility = Visibility.Visible;
                                    this.Text_CheckUpdate_4.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;
                                    this.Text_CheckUpdate_4.Text = $"{this.FindResource("FirmwareUpdate_CanUpdate")}";
                                    Btn_Update_4.IsEnabled = true;
                                    Btn_Update_4.Visibility = Visibility.Visible;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // A glove that does not answer in time or answers in another form is skipped;
                        // the other devices are still checked.
                    }
                }
                // The second pass reads device models into the _deviceModels field. Index 0 drives
                // the _1 controls and, when a glove is reported, _2. Index 1 drives _3 and _4, and
                // indexes past 1 change nothing. With fewer than two entries, the missing slot's
                // panel is left untouched.
                _deviceModels = _DeviceManager.GetDevices();
                for (int i = 0; i < _deviceModels.Count; i++)
                {
                    // A null slot resets only its own panel (_1 or _3); the matching glove panel
                    // keeps whatever the serial pass wrote.
                    if (_deviceModels[i] == null)
                    {
                        if (i == 0)
                        {
                            this.Text_Name_1.Text = $"{this.FindResource("FirmwareUpdate_Name")}-";
                            this.Text_SN_1.Text = $"{this.FindResource("FirmwareUpdate_PairingNumber")}-";
                            this.Text_Channel_1.Text = $"{this.FindResource("FirmwareUpdate_Channel")}-";
                            this.ChannelSelection_Left.Visibility = Visibility.Hidden;
                            this.Text_FirmwareVersion_1.Text = $"{this.FindResource("FirmwareUpdate_Version")}-";
                            this.Text_CheckUpdate_1.Visibility = Visibility.Hidden;
                            this.Text_Status_1.Text = $"{this.FindResource("FirmwareUpdate_Disconnected")}";
                            this.Text_Status_1.Foreground = new BrushConverter().ConvertFromString("#6F6F6F") as Brush;
                            this.Image_Status_1.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/link-icon-disconect-30x30@1x.png") as ImageSource;
                        }
                        if (i == 1)
                        {
                            this.Text_Name_3.Text = $"{this.FindResource("FirmwareUpdate_Name")}-";
                            this.Text_SN_3.Text = $"{this.FindResource("FirmwareUpdate_PairingNumber")}-";
                            this.Text_Channel_3.Text = $"{this.FindResource("FirmwareUpdate_Channel")}-";
                            this.ChannelSelection_Right.Visibility = Visibility.Hidden;
                            this.Text_FirmwareVersion_3.Text = $"{this.FindResource("FirmwareUpdate_Version")}-";
                            this.Text_CheckUpdate_3.Visibility = Visibility.Hidden;
                            this.Text_Status_3.Text = $"{this.FindResource("FirmwareUpdate_Disconnected")}";
                            this.Text_Status_3.Foreground = new BrushConverter().ConvertFromString("#6F6F6F") as Brush;
                            this.Image_Status_3.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/link-icon-disconect-30x30@1x.png") as ImageSource;
                        }
                    }

                    if (_deviceModels[i] != null)
                    {
                        if (i == 0)
                        {
                            // As in the glove panels, the receiver check starts in the yellow
                            // "checking" state with Btn_Update_1 disabled until a parsed version
                            // decides.
                            this.Text_CheckUpdate_1.Visibility = Visibility.Visible;
                            this.Text_CheckUpdate_1.Text = $"{this.FindResource("Setting_Checking")}";
                            this.Text_CheckUpdate_1.Foreground = new BrushConverter().ConvertFromString("#F2C55C") as Brush;
                            Btn_Update_1.IsEnabled = false;

                            this.ChannelSelection_Left.Visibility = Visibility.Visible;
                            this.Text_Name_1.Text = $"{this.FindResource("FirmwareUpdate_Name")}{_deviceModels[i].DeviceName}";
                            this.Text_SN_1.Text = $"{this.FindResource("FirmwareUpdate_PairingNumber")}{_deviceModels[i].SerialNum}";
                            this.Text_Channel_1.Text = $"{this.FindResource("FirmwareUpdate_Channel")}";
                            // The model channel is one-based and the selection index zero-based,
                            // so channel 3 selects index 2.
                            SetLeftChannelIndexWithoutTriggeringEvent(_deviceModels[i].Channel - 1);
                            this.Text_FirmwareVersion_1.Text = $"{this.FindResource("FirmwareUpdate_Version")}V{_deviceModels[i].FirmwareVersion}";
                            this.Text_Status_1.Text = $"{this.FindResource("FirmwareUpdate_Connected")}";
                            this.Text_Status_1.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;

                            this.Image_Status_1.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/link-icon-conect-30x230@1x.png") as ImageSource;
                            // The stored RSSI is written as a positive magnitude with a minus sign
                            // added, so 52 shows as "-52dBm".
                            this.Text_dBm_Value_1.Text = $"-{_deviceModels[i].RssiValue}dBm";
                            // The glove part needs both conditions: HandConnectStatus at or above
                            // Unknown in enum order, and a FirmwareVersionGlove other than
                            // NoGlove. When both hold, the _2 panel is overwritten even if the
                            // serial pass already filled it.
                            if (_deviceModels[i].HandConnectStatus >= HandConnectStatus.Unknown && _deviceModels[i].FirmwareVersionGlove != NoGlove)
                            {
                                this.Text_dBm_Value_1.Visibility = Visibility.Visible;
                                this.Text_dBm_1.Visibility = Visibility.Visible;
                                this.Image_LeftdBm.Visibility = Visibility.Visible;
                                this.Text_Name_2.Text = $"{this.FindResource("FirmwareUpdate_VRName")}{_deviceModels[i].DeviceName}";
                                this.Text_SN_2.Text = $"{this.FindResource("FirmwareUpdate_SerialNum")}{_deviceModels[i].SerialNum}";
                                this.Text_Status_2.Text = $"{this.FindResource("FirmwareUpdate_Connected")}";
                                this.Text_Status_2.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;
                                this.Image_Status_2.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/link-icon-conect-30x230@1x.png") as ImageSource;

                                // Here the model's glove version is shown with a "V" prefix and is
                                // parsed as it stands, with no split on 'V' as in the serial pass.
                                this.Text_FirmwareVersion_2.Text = $"{this.FindResource("FirmwareUpdate_Version")}V{_deviceModels[i].FirmwareVersionGlove}";
                                Version.TryParse(_deviceModels[i].FirmwareVersionGlove, out Version version1);
                                // Unlike the serial pass, Text_CheckUpdate_2 is not reset to
                                // "checking" first, so an unparsed glove version leaves whatever
                                // state the panel already had.
                                if (version1?.CompareTo(targetVersion_Left) >= 0)
                                {
                                    Btn_Update_2.IsEnabled = false;
                                    this.Text_CheckUpdate_2.Visibility = Visibility.Visible;
                                    this.Text_CheckUpdate_2.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;
                                    this.Text_CheckUpdate_2.Text = $"{this.FindResource("Setting_LatestVersion")}";
                                }
                                else if (version1 != null)
                                {
                                    this.Text_CheckUpdate_2.Visibility = Visibility.Visible;
                                    this.Text_CheckUpdate_2.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;
                                    this.Text_CheckUpdate_2.Text = $"{this.FindResource("FirmwareUpdate_CanUpdate")}";
                                    Btn_Update_2.IsEnabled = true;
                                    Btn_Update_2.Visibility = Visibility.Visible;
                                }
                            }
                            else
                            {
                                // Without a reported glove only the signal text and icon are
                                // hidden; the _2 panel keeps what the serial pass or the reset at
                                // the top set.
                                this.Text_dBm_Value_1.Visibility = Visibility.Hidden;
                                this.Text_dBm_1.Visibility = Visibility.Hidden;
                                this.Image_LeftdBm.Visibility = Visibility.Hidden;
                            }
                            // The signal colour uses the positive RSSI value: below 45 is green,
                            // 45 to 59 yellow, 60 and above red, so 52 gives yellow. The icon is
                            // set even while it is hidden.
                            if (_deviceModels[i].RssiValue < 45)
                            {
                                this.Image_LeftdBm.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/green-icon-12x12@1x.png") as ImageSource;
                            }
                            else if (_deviceModels[i].RssiValue < 60)
                            {
                                this.Image_LeftdBm.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/yellow-icon-12x12@1x.png") as ImageSource;
                            }
                            else
                            {
                                this.Image_LeftdBm.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/red-icon-12x12@1x.png") as ImageSource;
                            }
                            // When the receiver version does not parse, the yellow "checking" text
                            // and disabled Btn_Update_1 stay, and Btn_Match_1 below is still enabled.
                            if (!Version.TryParse(_deviceModels[i].FirmwareVersion, out Version version2))
                            {
                                Debug.WriteLine($"[UI-Left] receiver version parse failed: {_deviceModels[i].FirmwareVersion}");
                            }
                            else if (version2?.CompareTo(targetVersion_Receiver) >= 0)
                            {
                                Btn_Update_1.IsEnabled = false;
                                this.Text_CheckUpdate_1.Visibility = Visibility.Visible;
                                this.Text_CheckUpdate_1.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;
                                this.Text_CheckUpdate_1.Text = $"{this.FindResource("Setting_LatestVersion")}";
                            }
                            else
                            {
                                Btn_Update_1.Visibility = Visibility.Visible;
                                Btn_Update_1.IsEnabled = true;
                                this.Text_CheckUpdate_1.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;
                                this.Text_CheckUpdate_1.Visibility = Visibility.Visible;
                                this.Text_CheckUpdate_1.Text = $"{this.FindResource("FirmwareUpdate_CanUpdate")}";
                            }
                            
                            // Btn_Match_1 is enabled for any non-null slot 0, whatever the outcome
                            // of the version checks above.
                            Btn_Match_1.IsEnabled = true;
                        }
                        if (i == 1)
                        {
                            // The right-hand slot follows the left-hand layout with the _3 and _4
                            // controls and targetVersion_Right. Btn_Match_3 is enabled before any
                            // version check, so the continue further down does not affect it.
                            this.Text_CheckUpdate_3.Visibility = Visibility.Visible;
                            this.Text_CheckUpdate_3.Foreground = new BrushConverter().ConvertFromString("#F2C55C") as Brush;
                            this.Text_CheckUpdate_3.Text = $"{this.FindResource("Setting_Checking")}";
                            Btn_Update_3.IsEnabled = false;

                            this.ChannelSelection_Right.Visibility = Visibility.Visible;
                            this.Text_Name_3.Text = $"{this.FindResource("FirmwareUpdate_Name")}{_deviceModels[i].DeviceName}";
                            this.Text_SN_3.Text = $"{this.FindResource("FirmwareUpdate_PairingNumber")}{_deviceModels[i].SerialNum}";
                            this.Text_Channel_3.Text = $"{this.FindResource("FirmwareUpdate_Channel")}";
                            SetRightChannelIndexWithoutTriggeringEvent(_deviceModels[i].Channel - 1);
                            this.Text_FirmwareVersion_3.Text = $"{this.FindResource("FirmwareUpdate_Version")}V{_deviceModels[i].FirmwareVersion}";
                            Btn_Match_3.IsEnabled = true;
                            this.Text_Status_3.Text = $"{this.FindResource("FirmwareUpdate_Connected")}";
                            this.Text_Status_3.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;
                            this.Image_Status_3.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/link-icon-conect-30x230@1x.png") as ImageSource;

                            this.Text_dBm_Value_3.Text = $"-{_deviceModels[i].RssiValue}dBm";
                            if (_deviceModels[i].HandConnectStatus >= HandConnectStatus.Unknown && _deviceModels[i].FirmwareVersionGlove != NoGlove)
                            {
                                this.Text_dBm_Value_3.Visibility = Visibility.Visible;
                                this.Text_dBm_3.Visibility = Visibility.Visible;
                                this.Image_RightdBm.Visibility = Visibility.Visible;
                                this.Text_Name_4.Text = $"{this.FindResource("FirmwareUpdate_VRName")}{_deviceModels[i].DeviceName}";
                                this.Text_SN_4.Text = $"{this.FindResource("FirmwareUpdate_SerialNum")}{_deviceModels[i].SerialNum}";
                                this.Text_Status_4.Text = $"{this.FindResource("FirmwareUpdate_Connected")}";
                                this.Text_Status_4.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;
                                this.Image_Status_4.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/link-icon-conect-30x230@1x.png") as ImageSource;

                                this.Text_FirmwareVersion_4.Text = $"{this.FindResource("FirmwareUpdate_Version")}V{_deviceModels[i].FirmwareVersionGlove}";
                                // A glove version that does not parse leaves the glove panel as it
                                // was; the signal icon and the receiver version check still run.
                                var parsed = System.Version.TryParse(_deviceModels[i].FirmwareVersionGlove, out System.Version version);
                                // The right glove needs two things to count as current: reaching
                                // targetVersion_Right and being at least 0.0.5. With a target of
                                // 0.0.3, a glove at 0.0.4 is still offered the update; the left
                                // glove has no such floor.
                                if (parsed && version.CompareTo(targetVersion_Right) >= 0 && version.CompareTo(new Version("0.0.5")) >= 0)
                                {
                                    Btn_Update_4.IsEnabled = false;
                                    this.Text_CheckUpdate_4.Visibility = Visibility.Visible;
                                    this.Text_CheckUpdate_4.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;
                                    this.Text_CheckUpdate_4.Text = $"{this.FindResource("Setting_LatestVersion")}";
                                }
                                else if (parsed)
                                {
                                    this.Text_CheckUpdate_4.Visibility = Visibility.Visible;
                                    this.Text_CheckUpdate_4.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;
                                    this.Text_CheckUpdate_4.Text = $"{this.FindResource("FirmwareUpdate_CanUpdate")}";
                                    Btn_Update_4.IsEnabled = true;
                                    Btn_Update_4.Visibility = Visibility.Visible;
                                }
                            }
                            else
                            {
                                this.Text_dBm_Value_3.Visibility = Visibility.Hidden;
                                this.Text_dBm_3.Visibility = Visibility.Hidden;
                                this.Image_RightdBm.Visibility = Visibility.Hidden;
                            }
                            if (_deviceModels[i].RssiValue < 45)
                            {
                                this.Image_RightdBm.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/green-icon-12x12@1x.png") as ImageSource;
                            }
                            else if (_deviceModels[i].RssiValue < 60)
                            {
                                this.Image_RightdBm.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/yellow-icon-12x12@1x.png") as ImageSource;
                            }
                            else
                            {
                                this.Image_RightdBm.Source = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Icons/red-icon-12x12@1x.png") as ImageSource;
                            }
                            // On a receiver version that does not parse, continue goes to the next
                            // index, leaving _3 at yellow "checking" with Btn_Update_3 disabled;
                            // no later index changes any panel.
                            if (!System.Version.TryParse(_deviceModels[i].FirmwareVersion, out System.Version version2))
                            {
                                continue;
                            }
                            // At or above targetVersion_Receiver the _3 button stays disabled and
                            // "latest" is shown; a lower version makes the button visible and
                            // enabled.
                            if (version2.CompareTo(targetVersion_Receiver) >= 0)
                            {
                                Btn_Update_3.IsEnabled = false;
                                this.Text_CheckUpdate_3.Visibility = Visibility.Visible;
                                this.Text_CheckUpdate_3.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;
                                this.Text_CheckUpdate_3.Text = $"{this.FindResource("Setting_LatestVersion")}";
                            }
                            else
                            {
                                Btn_Update_3.Visibility = Visibility.Visible;
                                Btn_Update_3.IsEnabled = true;
                                this.Text_CheckUpdate_3.Foreground = new BrushConverter().ConvertFromString("#24CD81") as Brush;
                                this.Text_CheckUpdate_3.Visibility = Visibility.Visible;
                                this.Text_CheckUpdate_3.Text = $"{this.FindResource("FirmwareUpdate_CanUpdate")}";
                            }
                        }
                    }
                }
                // Runs only after both passes finish; an exception outside the per-glove try, for
                // example a missing resource key in FindResource, goes to the empty outer catch
                // and skips this call.
                UpdateChannelItemsState();
            }
            catch (Exception)
            {
            }
        }


        #endregion
    }
}
