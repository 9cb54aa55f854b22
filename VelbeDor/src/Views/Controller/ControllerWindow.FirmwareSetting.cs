/*
 * Shows the firmware versions the devices should have, starts firmware updates and channel pairing
 * for the left and right receivers and gloves, keeps the two channel combo boxes from choosing the
 * same channel, and limits numeric text boxes to digits and two decimals. OnUpdateDeviceInfo does
 * nothing while isFirmwareUpdating is set, and every update button sets that flag before it opens
 * a FirmwareUpdateSubWindow. The channel handlers send stop and set-channel commands, lock the
 * device model and then show a dialog. Two flags let code set a combo box index while the
 * SelectionChanged handlers ignore that change.
 */
using AutoUpdaterDotNET;
using VelbeDor.Extensions;
using VelbeDor.Interfaces;
using VelbeDor.Models;
using VelbeDor.Setting;
using VelbeDor.Utils;
using VelbeDor.Views.Setting;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
namespace VelbeDor.Views.Controller {
    public partial class ControllerWindow : Window, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        /// <summary>
        /// Does nothing while an update runs. Otherwise it queues an async lambda on the dispatcher
        /// at Background priority, so every text box write happens on the UI thread whatever thread
        /// calls this.
        /// </summary>
        private void OnUpdateDeviceInfo(object state)
        {
            if (!isFirmwareUpdating)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Func<Task>(async () =>
                {
                    await CheckVersionsAsync();
                    await CheckDeviceVersionsAsync();

                    // CheckHostName returns Unknown for an empty or malformed IP, so no request is
                    // sent then. CheckVersionsAsync, called above, does not make this check.
                    if (Wifi.IsWifiSsidExists() && Uri.CheckHostName(ServiceCollectionExtensions.IP) != UriHostNameType.Unknown)
                    {
                        // These three requests run one after another on every call and ignore the
                        // hourly limit in CheckVersionsAsync. They fill only the on-screen labels.
                        var receiverTarget = await GetVersionAsync($"http://{ServiceCollectionExtensions.IP}/lorritra/get_firmware_version_receiver");
                        var leftTarget = await GetVersionAsync($"http://{ServiceCollectionExtensions.IP}/lorritra/get_firmware_version_left");
                        var rightTarget = await GetVersionAsync($"http://{ServiceCollectionExtensions.IP}/lorritra/get_firmware_version_right");

                        // The response is a quoted string, so the quotes are trimmed. A failed
                        // request gives null, the ?. gives null, and the label reads just
                        // "target:".
                        TB_RX_TargetVer.Text = "target:" + receiverTarget?.Trim('\"');
                        TB_Handleft_TargetVer.Text = "target:" + leftTarget?.Trim('\"');
                        TB_HandRight_TargetVer.Text = "target:" + rightTarget?.Trim('\"');
                    }
                }));
            }
        }
        /// <summary>
        /// Refreshes the three cached target versions at most once per hour. They are read
        /// elsewhere.
        /// </summary>
        private async Task CheckVersionsAsync()
        {
            // For example, a check 600 seconds ago gives 600 < 3600, so the method returns and
            // keeps the cached versions.
            if ((DateTime.Now - _lastVersionCheck).TotalSeconds < 3600)
            {
                return; // 未到1小时，直接返回
            }

            try
            {
                // The three requests run in parallel. WhenAll returns the results in argument
                // order, so index 0 is the receiver, 1 the left and 2 the right.
                var versions = await Task.WhenAll(
                    GetVersionAsync($"http://{ServiceCollectionExtensions.IP}/lorritra/get_firmware_version_receiver"),
                    GetVersionAsync($"http://{ServiceCollectionExtensions.IP}/lorritra/get_firmware_version_left"),
                    GetVersionAsync($"http://{ServiceCollectionExtensions.IP}/lorritra/get_firmware_version_right")
                );

                // TryParse sets the out field to null when the text is null or not a version. A
                // failed fetch therefore clears that target.
                Version.TryParse(versions[0], out targetVersion_Receiver);
                Version.TryParse(versions[1], out targetVersion_Left);
                Version.TryParse(versions[2], out targetVersion_Right);

                // GetVersionAsync returns null instead of throwing, so this line runs even when
                // the fetches fail, and no new fetch happens for another hour.
                _lastVersionCheck = DateTime.Now; // 成功后更新时间
            }
            catch (Exception)
            {
            }
        }
        // 辅助方法：异步GET，返回版本号或null
        private async Task<string> GetVersionAsync(string url)
        {
            // Any failure returns null: a network error, a timeout, or a non-success status, which
            // EnsureSuccessStatusCode turns into an exception. Callers only need to handle null.
            try
            {
                var response = await httpClient.GetAsync(url);
                response.EnsureSuccessStatusCode(); // 确保成功状态码
                return await response.Content.ReadAsStringAsync(); // 读取响应内容
            }
            catch
            {
                return null; // 错误时返回null
            }
        }
        // 设置左通道索引，避免触发SelectionChanged事件
        private void SetLeftChannelIndexWithoutTriggeringEvent(int index)
        {
            // SelectionChanged fires inside the SelectedIndex assignment, while the flag is still
            // true, so the left handler returns at once. The finally clears the flag even if the
            // assignment throws; otherwise later user changes would be ignored.
            try
            {
                _isLeftChannelProgrammaticallyChanged = true;
                ChannelSelection_Left.SelectedIndex = index;
            }
            finally
            {
                _isLeftChannelProgrammaticallyChanged = false;
            }
        }
        // 设置右通道索引，避免触发SelectionChanged事件
        private void SetRightChannelIndexWithoutTriggeringEvent(int index)
        {
            // Same pattern as the left version, using the right-side flag that
            // ComboBox_RightChannelSelectionChanged checks.
            try
            {
                _isRightChannelProgrammaticallyChanged = true;
                ChannelSelection_Right.SelectedIndex = index;
            }
            finally
            {
                _isRightChannelProgrammaticallyChanged = false;
            }
        }
        /// <summary>
        /// Runs on load, so each box starts with the other box's current channel disabled.
        /// </summary>
        private void FirmwareUpdateWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // 初始化时设置可用通道
            UpdateChannelItemsState();
        }
        // 更新通道项状态
        private void UpdateChannelItemsState()
        {
            // Returns early when either box has not been created yet, because both are read below.
            if (ChannelSelection_Right == null || ChannelSelection_Left == null)
                return;

            // Both indexes are read before any item changes. SelectedIndex is -1 when nothing is
            // selected, and then every item in the other box stays enabled.
            int leftSelectedIndex = ChannelSelection_Left.SelectedIndex;
            int rightSelectedIndex = ChannelSelection_Right.SelectedIndex;

            // 更新右侧ComboBox
            foreach (ComboBoxItem item in ChannelSelection_Right.Items)
            {
                // The item's position matches the channel index. For example, with left index 2,
                // right item 2 is disabled and all other right items are enabled.
                int index = ChannelSelection_Right.Items.IndexOf(item);
                item.IsEnabled = (index != leftSelectedIndex);
            }

            // 更新左侧ComboBox
            foreach (ComboBoxItem item in ChannelSelection_Left.Items)
            {
                int index = ChannelSelection_Left.Items.IndexOf(item);
                item.IsEnabled = (index != rightSelectedIndex);
            }
        }
        /// <summary>
        /// Updates the left arm receiver. The model is locked and isFirmwareUpdating is set before
        /// the window opens, so version polling stops. Init gets the model, and true marks the left
        /// side.
        /// </summary>
        private void OnBtn_Update_1(object sender, RoutedEventArgs e)
        {
            _deviceModels[(short)Part.LeftArm].isLock = true;
            this._FirmwareUpdateSubWindow = new FirmwareUpdateSubWindow();
            isFirmwareUpdating = true;
            _FirmwareUpdateSubWindow.ShowWithMask(this);
            _FirmwareUpdateSubWindow.Init(_deviceModels[(short)Part.LeftArm], true);
        }

        private void OnBtn_Update_2(object sender, RoutedEventArgs e)
        {
            // An open glove serial port for the left side is used first. Otherwise the update goes
            // through the left arm model's serial port, but only when its HandConnectStatus is Usb
            // or later in the enum. If neither holds, nothing happens.
            if (Glove_Port_Name_L!=null && GlovePort.ContainsKey(Glove_Port_Name_L) && GlovePort[Glove_Port_Name_L].IsOpen)
            {
                this._FirmwareUpdateSubWindow = new FirmwareUpdateSubWindow();
                isFirmwareUpdating = true;
                _FirmwareUpdateSubWindow.ShowWithMask(this);
                _FirmwareUpdateSubWindow.Init(GlovePort[Glove_Port_Name_L], true, false);
            }
            else if (_deviceModels[(short)Part.LeftArm] != null && _deviceModels[(short)Part.LeftArm].HandConnectStatus >= HandConnectStatus.Usb)
            {
                // Only this path locks the model, because it shares the model's serial port. The
                // last arguments tell Init the port belongs to a device model and pass the model
                // with it.
                _deviceModels[(short)Part.LeftArm].isLock = true;
                this._FirmwareUpdateSubWindow = new FirmwareUpdateSubWindow();
                isFirmwareUpdating = true;
                _FirmwareUpdateSubWindow.ShowWithMask(this);
                _FirmwareUpdateSubWindow.Init(_deviceModels[(short)Part.LeftArm].serialPort, true, true, _deviceModels[(short)Part.LeftArm]);
            }
        }

        /// <summary>
        /// Mirror of OnBtn_Update_1 for the right arm receiver; false marks the right side.
        /// </summary>
        private void OnBtn_Update_3(object sender, RoutedEventArgs e)
        {
            _deviceModels[(short)Part.RightArm].isLock = true;
            this._FirmwareUpdateSubWindow = new FirmwareUpdateSubWindow();
            isFirmwareUpdating = true;
            _FirmwareUpdateSubWindow.ShowWithMask(this);
            _FirmwareUpdateSubWindow.Init(_deviceModels[(short)Part.RightArm], false);
        }

        /// <summary>
        /// Mirror of OnBtn_Update_2, using the right glove port name and the right arm model.
        /// </summary>
        private void OnBtn_Update_4(object sender, RoutedEventArgs e)
        {
            if (Glove_Port_Name_R != null && GlovePort.ContainsKey(Glove_Port_Name_R) && GlovePort[Glove_Port_Name_R].IsOpen)
            {
                this._FirmwareUpdateSubWindow = new FirmwareUpdateSubWindow();
                isFirmwareUpdating = true;
                _FirmwareUpdateSubWindow.ShowWithMask(this);
                _FirmwareUpdateSubWindow.Init(GlovePort[Glove_Port_Name_R], false, false);
            }
            else if (_deviceModels[(short)Part.RightArm] != null && _deviceModels[(short)Part.RightArm].HandConnectStatus >= HandConnectStatus.Usb ) 
            {
                _deviceModels[(short)Part.RightArm].isLock = true;
                this._FirmwareUpdateSubWindow = new FirmwareUpdateSubWindow();
                isFirmwareUpdating = true;
                _FirmwareUpdateSubWindow.ShowWithMask(this);
                _FirmwareUpdateSubWindow.Init(_deviceModels[(short)Part.RightArm].serialPort, false, true, _deviceModels[(short)Part.RightArm]);
            }
        }

        /// <summary>
        /// Puts the left receiver into pairing mode first. Then it initialises the shared
        /// channel-setting window with the model and the left glove channel.
        /// </summary>
        private void OnBtn_Match_1(object sender, RoutedEventArgs e)
        {
            _deviceModels[(short)Part.LeftArm].Pc2Mcu_EnterPairingMode();
            _ChannelSettingWindow.Init(_deviceModels[(short)Part.LeftArm], Glove_Channel_L);

            // 更新语言相关的UI状态
            switch (OSCManager.LanguageIndex)
            {
                // LanguageIndex "0" shows the ZH grid, "1" the EN grid and "2" the JP grid. Any
                // other value leaves the grids as they were.
                case "0":
                    _ChannelSettingWindow.Grid_Match_ZH.Visibility = System.Windows.Visibility.Visible;
                    _ChannelSettingWindow.Grid_Match_JP.Visibility = System.Windows.Visibility.Hidden;
                    _ChannelSettingWindow.Grid_Match_EN.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case "1":
                    _ChannelSettingWindow.Grid_Match_ZH.Visibility = System.Windows.Visibility.Hidden;
                    _ChannelSettingWindow.Grid_Match_JP.Visibility = System.Windows.Visibility.Hidden;
                    _ChannelSettingWindow.Grid_Match_EN.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "2":
                    _ChannelSettingWindow.Grid_Match_ZH.Visibility = System.Windows.Visibility.Hidden;
                    _ChannelSettingWindow.Grid_Match_JP.Visibility = System.Windows.Visibility.Visible;
                    _ChannelSettingWindow.Grid_Match_EN.Visibility = System.Windows.Visibility.Hidden;
                    break;
                default:
                    break;
            }

            // Clears any success or failure panel left from an earlier pairing attempt before the
            // window is shown.
            _ChannelSettingWindow.Grid_MatchFailed.Visibility = System.Windows.Visibility.Hidden;
            _ChannelSettingWindow.Grid_MatchSucceed.Visibility = System.Windows.Visibility.Hidden;
            _ChannelSettingWindow.ShowWithMask(this);
        }

        /// <summary>
        /// Same steps as OnBtn_Match_1, for the right receiver and the right glove channel.
        /// </summary>
        private void OnBtn_Match_3(object sender, RoutedEventArgs e) 
        { 
            _deviceModels[(short)Part.RightArm].Pc2Mcu_EnterPairingMode();
            _ChannelSettingWindow.Init(_deviceModels[(short)Part.RightArm], Glove_Channel_R);
            // 更新语言相关的UI状态
            switch (OSCManager.LanguageIndex)
            {
                case "0":
                    _ChannelSettingWindow.Grid_Match_ZH.Visibility = System.Windows.Visibility.Visible;
                    _ChannelSettingWindow.Grid_Match_JP.Visibility = System.Windows.Visibility.Hidden;
                    _ChannelSettingWindow.Grid_Match_EN.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case "1":
                    _ChannelSettingWindow.Grid_Match_ZH.Visibility = System.Windows.Visibility.Hidden;
                    _ChannelSettingWindow.Grid_Match_JP.Visibility = System.Windows.Visibility.Hidden;
                    _ChannelSettingWindow.Grid_Match_EN.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "2":
                    _ChannelSettingWindow.Grid_Match_ZH.Visibility = System.Windows.Visibility.Hidden;
                    _ChannelSettingWindow.Grid_Match_JP.Visibility = System.Windows.Visibility.Visible;
                    _ChannelSettingWindow.Grid_Match_EN.Visibility = System.Windows.Visibility.Hidden;
                    break;
                default:
                    break;
            }

            _ChannelSettingWindow.Grid_MatchFailed.Visibility = System.Windows.Visibility.Hidden;
            _ChannelSettingWindow.Grid_MatchSucceed.Visibility = System.Windows.Visibility.Hidden;
            _ChannelSettingWindow.ShowWithMask(this);
        }

        private void ComboBox_RightChannelSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes before the device models exist are ignored, including any raised during
            // window setup.
            if (_deviceModels == null)
                return;
            if (_isRightChannelProgrammaticallyChanged)
                return; // 如果是程序设置的，直接返回

            // 检查是否选择了禁用的项
            var selectedItem = ChannelSelection_Right.SelectedItem as ComboBoxItem;
            // A disabled item is one the left box uses. Setting SelectedItem back to the removed
            // item raises this handler again with an enabled item, and that second pass sends the
            // channel commands.
            if (selectedItem != null && !selectedItem.IsEnabled)
            {
                // 恢复之前的值
                if (e.RemovedItems.Count > 0)
                {
                    ChannelSelection_Right.SelectedItem = e.RemovedItems[0];
                }
                else
                {
                    // 选择左通道的下一项
                    int nextIndex = ChannelSelection_Left.SelectedIndex + 1;
                    // With no earlier selection, the right box takes the index after the left one.
                    // For example, left 0 gives right 1. This change skips the handler, so no
                    // command is sent.
                    SetRightChannelIndexWithoutTriggeringEvent(nextIndex);
                }
                return;
            }
            // Refreshes which items are enabled, then stops reception (argument 1) and waits 50 ms
            // before sending the new channel. The sleep blocks the UI thread for that time.
            UpdateChannelItemsState();
            _deviceModels[(short)Part.RightArm]?.Pc2Mcu_StopReceive(1);
            Thread.Sleep(50);
            // Channels are numbered from 1, so index 0 sends channel 1 and index 3 sends channel
            // 4.
            _deviceModels[(short)Part.RightArm]?.Pc2Mcu_SetChannel((short)(ChannelSelection_Right.SelectedIndex+1));
            // Without a right receiver there is nothing to lock or wait for.
            if (_deviceModels[(short)Part.RightArm] == null)
                return;
            // The right receiver is locked after its channel command is sent.
            _deviceModels[(short)Part.RightArm].isLock = true;

            // The window is created lazily, and never while pairing is in progress. If none exists
            // yet during pairing, the ?. call below shows nothing; an existing window is shown in
            // either case.
            if (this._ChannelChangeWindow == null && !_ChannelSettingWindow._isPairing)
            {
                _ChannelChangeWindow = new ChannelChangeWindow();
            }

            this._ChannelChangeWindow?.ShowWithMask(this, _deviceModels[(short)Part.RightArm]);
        }

        /// <summary>
        /// Unlike the right handler, this one has no check for disabled items. Instead it moves the
        /// right box when the two indexes clash.
        /// </summary>
        private void ComboBox_LeftChannelSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_deviceModels == null)
                return;
            if (_isLeftChannelProgrammaticallyChanged)
                return; // 如果是程序设置的，直接返回
            
            UpdateChannelItemsState();
            // For example, left 2 and right 2 move the right box to 3. The handler is skipped, so
            // no set-channel command goes to the right receiver here.
            if (ChannelSelection_Left.SelectedIndex == ChannelSelection_Right.SelectedIndex)
            {
                int nextIndex = ChannelSelection_Left.SelectedIndex + 1 ;
                SetRightChannelIndexWithoutTriggeringEvent(nextIndex);
            }
            // Same stop, 50 ms wait and set-channel sequence as the right side, with channel
            // number = left index + 1.
            _deviceModels[(short)Part.LeftArm]?.Pc2Mcu_StopReceive(1);
            Thread.Sleep(50);
            _deviceModels[(short)Part.LeftArm]?.Pc2Mcu_SetChannel((short)(ChannelSelection_Left.SelectedIndex+1));
            if (_deviceModels[(short)Part.LeftArm] == null)
                return;
            _deviceModels[(short)Part.LeftArm].isLock = true;
            // While the channel-setting window is active, no change window opens. The model still
            // stays locked.
            if (_ChannelSettingWindow.IsActive)
                return;
            if (this._ChannelChangeWindow == null)
            {
                _ChannelChangeWindow = new ChannelChangeWindow();
            }
            this._ChannelChangeWindow.ShowWithMask(this, _deviceModels[(short)Part.LeftArm]);
        }

        #region  TextBox
        /// <summary>
        /// Filters typed input before it reaches the box. Returning with e.Handled = true throws
        /// the character away.
        /// </summary>
        private void NumericTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (textBox == null) return;

            // Builds the text as it would look after the input replaces the current selection, so
            // the decimal rule below judges the final result.
            string currentText = textBox.Text;
            int caretIndex = textBox.SelectionStart;
            int selectionLength = textBox.SelectionLength;

            // 模拟当前输入后的文本结果
            string newText = currentText
                .Remove(caretIndex, selectionLength)
                .Insert(caretIndex, e.Text);

            // 允许的字符：数字 或 小数点
            if (!char.IsDigit(e.Text, 0) && e.Text != ".")
            {
                e.Handled = true;
                return;
            }

            // 小数点逻辑处理
            if (e.Text == ".")
            {
                // The check runs on the current text, so typing "." over a selected dot is
                // rejected too. For example, "1.5" with ".5" selected stays unchanged.
                if (currentText.Contains(".")) // 已有小数点
                {
                    e.Handled = true;
                    return;
                }
                // Blocks a leading dot only when the caret is at 0 with no selection. Selecting
                // all text and typing "." still gives ".".
                if (caretIndex == 0 && selectionLength == 0) // 不允许以小数点开头
                {
                    e.Handled = true;
                    return;
                }
            }

            // For example, typing 5 at the end of "12.34" gives "12.345". That has three decimals,
            // so the 5 is rejected.
            int dotIndex = newText.IndexOf('.');
            if (dotIndex >= 0 && (newText.Substring(dotIndex + 1).Length > 2)) // 小数点后超过 2 位
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Corrects text that arrives without PreviewTextInput, such as pasted text. Each Text
        /// assignment below raises this handler again until the text passes both checks.
        /// </summary>
        private void NumericTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
                return;

            string text = textBox.Text;
            if (string.IsNullOrEmpty(text))
                return;

            // 校验小数点数量
            int dotCount = 0;
            int firstDotPos = -1;
            // Counts the dots and records the first one, which the two-decimal rule uses.
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '.')
                {
                    dotCount++;
                    if (firstDotPos == -1)
                        firstDotPos = i;
                }
            }

            // 禁止多个小数点
            if (dotCount > 1)
            {
                int caret = textBox.CaretIndex;
                // Only the last dot is removed on each pass, and the next pass removes the next
                // one. For example, "1.2.3" becomes "1.23". The caret is limited to the new
                // length.
                text = text.Remove(text.LastIndexOf('.'), 1); // 移除后续小数点
                textBox.Text = text;
                textBox.CaretIndex = Math.Min(caret, text.Length);
                return;
            }

            // 限制小数点后最多两位
            if (firstDotPos >= 0 && text.Length > firstDotPos + 3)
            {
                // For example, "3.14159" has its first dot at 1. Its length of 7 is more than 4,
                // so it is cut to "3.14". The caret is limited to the new length.
                int caret = textBox.CaretIndex;
                text = text.Substring(0, firstDotPos + 3); // 截取前两位小数
                textBox.Text = text;
                textBox.CaretIndex = Math.Min(caret, text.Length);
            }
        }
        #endregion
    }
}
