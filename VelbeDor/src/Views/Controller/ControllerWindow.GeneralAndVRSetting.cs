/*
 * Handles the general settings and VR coordinate settings of the controller window. The VMC and
 * OSC toggles validate their IP and port boxes, hand a valid endpoint to the shared OSCManager
 * singleton, start sending and persist the state with DataWrite; an endpoint box losing focus
 * reruns the same validation. The combo boxes write their choices to the executable's appSettings;
 * the stream combo first posts a JSON message to a local HTTP service, and the language combo also
 * swaps the merged resource dictionary. The VR part keeps offsets in the Custom list, seeded from
 * one of four preset lists. Typing in a coordinate box or pressing a step button copies the
 * selected preset into Custom, changes one slot, switches PlanSelection to the custom entry at
 * index 4 and calls Save. Handlers that parse or format floats first force the thread culture to
 * en-US, so the decimal separator is always '.'.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using VelbeDor.Setting;
using VelbeDor.Views.Setting;

using LogLevel = Microsoft.Extensions.Logging.LogLevel;
using VelbeDor.Extensions;
using VelbeDor.Utils;
using System.Windows.Interop;
using static VelbeDor.Setting.OSCManager;
using Newtonsoft.Json.Linq;
using System.Windows.Threading;
using AutoUpdaterDotNET;


namespace VelbeDor.Views.Controller
{
    /// <summary>
    /// ControllerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ControllerWindow : Window
    {
        /// <summary>
        /// Runs when the VMC toggle is turned on, and again from IsKeyboardFocusedChanged when a
        /// VMC box loses focus. All three checks run even after one fails, so every bad field gets
        /// InputWarning at once. Empty fields fail without being marked. Only when every check
        /// passes is the endpoint handed to OSCManager, sending started and the state saved;
        /// otherwise the toggle is switched back off.
        /// </summary>
        private void VMC_Checked(object sender, RoutedEventArgs e)
        {
            VMC_Checker = true;
            // The VMC and OSC endpoints must differ. Identical IP and port in both pairs fails
            // this check, and all four boxes are marked when they are not empty. Two pairs that
            // are both empty also match and fail, but are left unmarked.
            if (VMC_IP.Text == OSC_IP.Text && VMC_Port.Text == OSC_Port.Text)
            {
                if (!string.IsNullOrEmpty(VMC_IP.Text) && !string.IsNullOrEmpty(VMC_Port.Text))
                {
                    VMC_IP.Resources.Source = InputWarning;
                    VMC_Port.Resources.Source = InputWarning;
                    OSC_IP.Resources.Source = InputWarning;
                    OSC_Port.Resources.Source = InputWarning;
                }
                VMC_Checker = false;
            }

            if (!OSCManager.Instance.IsValidIP(VMC_IP.Text))
            {
                if (!string.IsNullOrEmpty(VMC_IP.Text))
                {
                    VMC_IP.Resources.Source = InputWarning;
                }
                VMC_Checker = false;
            }

            // The only port check is that the text parses as an int. inputPort is only used on the
            // path where this parse succeeded.
            if (!int.TryParse(VMC_Port.Text, out int inputPort))
            {
                if (!string.IsNullOrEmpty(VMC_Port.Text))
                {
                    VMC_Port.Resources.Source = InputWarning;
                }
                VMC_Checker = false;
            }

            if (VMC_Checker)
            {
                OSCManager.Instance.SetConnectParam(OSCManager.ConnectType.VMC, VMC_IP.Text, inputPort);
                OSCManager.Instance.StartSend(OSCManager.ConnectType.VMC);
                OSCManager.Instance.DataWrite();
            }
            else
            {
                // Setting IsChecked to false inside the Checked handler raises the toggle's
                // Unchecked event. This way the toggle never stays on with an endpoint that failed
                // validation.
                VMC_Check.IsChecked = false;
            }
        }

        /// <summary>
        /// Lets through only the digit keys of the top row and the number pad, plus Back, Delete,
        /// Tab, Left, Right, Home and End. Any other key, punctuation included, is marked handled
        /// so the box never receives it. Shift+D1 still passes here because its key is D1;
        /// NumberValidationTextBox rejects the resulting '!'.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key < Key.D0 || e.Key > Key.D9) && (e.Key < Key.NumPad0 || e.Key > Key.NumPad9) &&
                    (e.Key != Key.Back && e.Key != Key.Delete && e.Key != Key.Tab && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Home && e.Key != Key.End))
            {
                // Ctrl+C, Ctrl+V, Ctrl+X and Ctrl+A pass only when Control is the sole modifier
                // held. Ctrl+Shift+V, for example, is swallowed.
                if ((Keyboard.Modifiers != ModifierKeys.Control ||
                        (e.Key != Key.C && e.Key != Key.V && e.Key != Key.X && e.Key != Key.A)))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Works the same way as VMC_Checked but for the OSC toggle, using OSC_Checker and
        /// ConnectType.OSC. Because the same-endpoint test is shared, a clash blocks whichever
        /// toggle is turned on second.
        /// </summary>
        private void OSC_Checked(object sender, RoutedEventArgs e)
        {
            OSC_Checker = true;
            if (VMC_IP.Text == OSC_IP.Text && VMC_Port.Text == OSC_Port.Text)
            {
                if (!string.IsNullOrEmpty(VMC_IP.Text) && !string.IsNullOrEmpty(VMC_Port.Text))
                {
                    VMC_IP.Resources.Source = InputWarning;
                    VMC_Port.Resources.Source = InputWarning;
                    OSC_IP.Resources.Source = InputWarning;
                    OSC_Port.Resources.Source = InputWarning;
                }
                OSC_Checker = false;
            }

            if (!OSCManager.Instance.IsValidIP(OSC_IP.Text))
            {
                if (!string.IsNullOrEmpty(OSC_IP.Text))
                {
                    OSC_IP.Resources.Source = InputWarning;
                }
                OSC_Checker = false;
            }

            if (!int.TryParse(OSC_Port.Text, out int inputPort))
            {
                if (!string.IsNullOrEmpty(OSC_Port.Text))
                {
                    OSC_Port.Resources.Source = InputWarning;
                }
                OSC_Checker = false;
            }

            if (OSC_Checker)
            {
                OSCManager.Instance.SetConnectParam(OSCManager.ConnectType.OSC, OSC_IP.Text, inputPort);
                OSCManager.Instance.StartSend(OSCManager.ConnectType.OSC);
                OSCManager.Instance.DataWrite();
            }
            else
            {
                OSC_Check.IsChecked = false;
            }
        }

        /// <summary>
        /// Stops OSC sending and persists that state before any styling is touched, so the stop
        /// happens even when the boxes keep their warning.
        /// </summary>
        private void OSC_Unchecked(object sender, RoutedEventArgs e)
        {
            OSCManager.Instance.StopSend(OSCManager.ConnectType.OSC);
            OSCManager.Instance.DataWrite();

            // When the uncheck comes from a failed validation in OSC_Checked, OSC_Checker is
            // false, so the warning marks stay visible. Only an uncheck after a successful start
            // resets both boxes to InputNormal.
            if (OSC_Checker)
            {
                OSC_IP.Resources.Source = InputNormal;
                OSC_Port.Resources.Source = InputNormal;
            }
        }

        /// <summary>
        /// Rejects the whole text composition if any character is not a digit. An empty composition
        /// passes through unchanged.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            string input = e.Text;
            for (int i = 0; i < input.Length; i++)
            {
                // char.IsDigit also accepts Unicode decimal digits from other scripts. Such input
                // still fails int.TryParse later in the Checked handlers.
                if (!char.IsDigit(input[i]))
                {
                    e.Handled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// When a box that carries InputWarning gains focus, its text is cleared and its styling
        /// reset, so the user retypes the value from empty.
        /// </summary>
        private void InputCheck(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.Source is TextBox textBox && (textBox.Resources.Source == InputWarning))
            {
                textBox.Text = "";
                textBox.Resources.Source = InputNormal;
            }

            // CurrentBox is taken from sender, not from e.Source. It becomes null when sender is
            // not a TextBox.
            CurrentBox = sender as TextBox;
        }

        /// <summary>
        /// Sends the stream mode to the local service and then stores it as Controller_Priority.
        /// Index 0 posts virtual_drivr false and stores "false". Every other index, including -1
        /// when nothing is selected, posts true and stores "true".
        /// </summary>
        private void ComboBox_StreamSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            // While InPage is false, selection changes are ignored and nothing is posted or saved.
            if (!InPage)
                return;

            if (StreamSelection.SelectedIndex == 0)
            {
                var newMessage = new
                {
                    controller_priority = new { enable = true },
                    virtual_drivr = new { enable = false }
                };
                string SendStr = JsonConvert.SerializeObject(newMessage);
                // The post happens before the config is touched. If it throws, the handler returns
                // early and config.Save is never reached, so the stored setting keeps its old
                // value.
                try
                {
                    HttpRequestHelper.Post("http://127.0.0.1:53060/lorritra_settings", SendStr);
                }
                catch (Exception)
                {
                    return;
                }

                // The key must already exist in the executable's appSettings, because the Settings
                // indexer returns null for a missing key.
                config.AppSettings.Settings["Controller_Priority"].Value = "false";
            }
            else
            {
                var newMessage = new
                {
                    controller_priority = new { enable = true },
                    virtual_drivr = new { enable = true }
                };
                string SendStr = JsonConvert.SerializeObject(newMessage);
                try
                {
                    HttpRequestHelper.Post("http://127.0.0.1:53060/lorritra_settings", SendStr);
                }
                catch (Exception)
                {
                    return;
                }

                config.AppSettings.Settings["Controller_Priority"].Value = "true";
            }
            config.Save();
        }

        /// <summary>
        /// Stores the Steam choice as IsSteamOpen: index 0 writes "true" and index 1 writes
        /// "false". Any other index leaves the value as it is, but the config is still saved.
        /// </summary>
        private void ComboBox_SteamSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!InPage)
                return;

            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            switch (SteamSelection.SelectedIndex)
            {
                case 0:
                    config.AppSettings.Settings["IsSteamOpen"].Value = "true";
                    break;
                case 1:
                    config.AppSettings.Settings["IsSteamOpen"].Value = "false";
                    break;
            }

            config.Save();
        }

        /// <summary>
        /// Switches the UI language. It maps the selected index to a language dictionary, saves the
        /// choice, brings that dictionary to the front and then refreshes the texts that are
        /// assigned in code.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!InPage)
                return;

            string requestedCulture = "";

            // The case order must match the LanguageSelection items: 0 is zh-CN, 1 is en-US and 2
            // is ja-JP. UpdateAppConfigLanguageSetting repeats this order for
            // OSCManager.LanguageIndex.
            switch (LanguageSelection.SelectedIndex)
            {
                case 0:
                    requestedCulture = new Uri(@"/Languages/zh-CN.xaml", UriKind.Relative).ToString();
                    UpdateAppConfigLanguageSetting("zh-CN");
                    break;
                case 1:
                    requestedCulture = new Uri(@"/Languages/en-US.xaml", UriKind.Relative).ToString();
                    UpdateAppConfigLanguageSetting("en-US");
                    break;
                case 2:
                    requestedCulture = new Uri(@"/Languages/ja-JP.xaml", UriKind.Relative).ToString();
                    UpdateAppConfigLanguageSetting("ja-JP");
                    break;
            }

            // DictionaryList is searched by the dictionary's original Source string, so the
            // relative path built above must match it character for character.
            ResourceDictionary dict = DictionaryList.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));

            if (dict != null)
            {

                // Removing and then re-adding moves the dictionary to the end of
                // MergedDictionaries. WPF resolves a key from the last merged dictionary that
                // defines it, so the chosen language wins. If the dictionary was not merged
                // before, Remove does nothing and Add inserts it.
                Application.Current.Resources.MergedDictionaries.Remove(dict);
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }

            // These two texts are assigned in code, so they must be read again after the swap.
            // FindResource throws if either key is missing from the merged resources.
            this.check_button.Content = (string)this.FindResource("Setting_CheckVersion");
            this.Text_CheckVersion.Text = (string)this.FindResource("Setting_LatestVersion");

            // The hand settings window reloads only if it exists.
            _HandSettingWindow?.Reload();

            UpdateNotification.NotifyLanguageChanged();
        }

        /// <summary>
        /// Stores the language code in appSettings and mirrors it into OSCManager.LanguageIndex as
        /// "0", "1" or "2". An unknown code leaves LanguageIndex unchanged but is still written to
        /// the config.
        /// </summary>
        private void UpdateAppConfigLanguageSetting(string valueStr)
        {
            try
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                switch (valueStr)
                {
                    case "zh-CN":
                        OSCManager.LanguageIndex = "0";
                        break;

                    case "en-US":
                        OSCManager.LanguageIndex = "1";
                        break;

                    case "ja-JP":
                        OSCManager.LanguageIndex = "2";
                        break;
                }

                config.AppSettings.Settings["Language"].Value = valueStr;
                config.Save();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.ToString());
                // The exception is logged and rethrown. ComboBox_SelectionChanged does not catch
                // it, so the dictionary swap and text refresh are skipped and the exception leaves
                // the event handler.
                throw;
            }
        }

        private void Click_UserAppr(object sender, RoutedEventArgs e)
        {
            Grid_UserAgree.Visibility = Visibility.Visible;
        }

        private void Click_PrivacyAppr(object sender, RoutedEventArgs e)
        {
            Grid_Privacy.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Reuses the single _aboutUs instance. Setting Owner lets CenterOwner place it over this
        /// window, and Show opens it without blocking this window.
        /// </summary>
        private void Click_AboutUs(object sender, RoutedEventArgs e)
        {
            _aboutUs.Owner = this;
            _aboutUs.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _aboutUs.Show();
        }

        /// <summary>
        /// Downloaded updates go to the current working directory. The update description is
        /// fetched over HTTPS from the host held in ServiceCollectionExtensions.IP.
        /// </summary>
        private void CheckVersion_Click(object sender, RoutedEventArgs e)
        {
            AutoUpdater.DownloadPath = Environment.CurrentDirectory;
            AutoUpdater.Start("https://" + ServiceCollectionExtensions.IP + "/lorritra/get_autoupdater_xml");
            AutoUpdater.ReportErrors = true;
        }

        /// <summary>
        /// Reapplies an endpoint when one of its boxes loses focus, but only while that endpoint's
        /// toggle is on. A failure in the called handler switches the toggle off.
        /// </summary>
        private void IsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox textBox = sender as TextBox;
                if (textBox.IsKeyboardFocused == false)
                {
                    // The case labels are compared with the TextBox Name, so they must match the
                    // names given to the boxes in the window markup.
                    switch (textBox.Name)
                    {
                        case "VMC_IP":
                        case "VMC_Port":
                            if (VMC_Check.IsChecked == true)
                            {
                                // Null sender and args are acceptable because VMC_Checked and
                                // OSC_Checked read only the named controls.
                                VMC_Checked(null, null);
                            }
                            break;
                        case "OSC_IP":
                        case "OSC_Port":
                            if (OSC_Check.IsChecked == true)
                            {
                                OSC_Checked(null, null);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The popup stays open only while the mouse is over the element that raises these two
        /// events.
        /// </summary>
        private void HandleMouseEnter(object sender, MouseEventArgs e)
        {
            popup.IsOpen = true;
        }

        private void HandleMouseLeave(object sender, MouseEventArgs e)
        {
            popup.IsOpen = false;
        }

        private void UserAgree_Exit_Btn(object sender, MouseButtonEventArgs e)
        {
            Grid_UserAgree.Visibility = Visibility.Collapsed;
        }
        private void Privacy_Exit_Btn(object sender, MouseButtonEventArgs e)
        {
            Grid_Privacy.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the window and loads the saved VR coordinates. Custom values are restored first,
        /// then PlanSelection, and finally VRSetting_InitialData is called.
        /// </summary>
        private void VRSetting_Show()
        {
            this.Show();

            // Forcing en-US makes the float parsing below, and in the other handlers of this
            // thread, expect '.' as the decimal separator whatever the system locale is.
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            // ConfigurationManager caches appSettings. Refreshing the section rereads the values
            // that config.Save calls wrote to disk.
            ConfigurationManager.RefreshSection("appSettings");

            if (Current != null)
            {
                Current.Focusable = true;
            }

            // A missing or unparsable VRSpaceCustom counts as false, so the stored custom values
            // are then skipped.
            bool.TryParse(ConfigurationManager.AppSettings["VRSpaceCustom"], out bool isUseCustomCoordinates);
            if (isUseCustomCoordinates)
            {
                // VRSpaceCustomValueStr must hold at least Custom.Count comma-separated entries,
                // one per slot and in slot order.
                string[] tmpArr = ConfigurationManager.AppSettings["VRSpaceCustomValueStr"].Split(",");
                for (int i = 0; i < Custom.Count; i++)
                {
                    // An entry that does not parse becomes 0 in its slot. For example, "0.1,x,0.3"
                    // gives 0.1, 0 and 0.3.
                    float.TryParse(tmpArr[i], out float tempFloat);

                    Custom[i] = tempFloat;
                }
            }
            // A missing or unparsable VRSpaceSelectedIndex gives 0, the first preset.
            int.TryParse(ConfigurationManager.AppSettings["VRSpaceSelectedIndex"], out int parseIndex);
            try
            {
                // Setting SelectedIndex raises SelectionChanged. Plan_SelectionChanged returns
                // early while _isPlanSelectionInitializing is set, so VRSetting_InitialData runs
                // once here instead of twice.
                PlanSelection.SelectedIndex = parseIndex;
                SelectionIndex = PlanSelection.SelectedIndex;

                VRSetting_InitialData(); // 重新计算赋值
            }
            finally
            {
                // Clearing the flag in finally ensures that later user selections are handled,
                // even if the initial load throws.
                _isPlanSelectionInitializing = false;
            }
        }

        /// <summary>
        /// Applies a plan the user picks by recording its index in SelectionIndex and recomputing
        /// the displayed data.
        /// </summary>
        private void Plan_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isPlanSelectionInitializing)
                return;
            SelectionIndex = PlanSelection.SelectedIndex;
            VRSetting_InitialData(); // 重新计算赋值
        }

        /// <summary>
        /// A mouse press on anything other than a TextBox clears keyboard focus. That loss of focus
        /// is what lets IsKeyboardFocusedChanged reapply the endpoint boxes.
        /// </summary>
        private void Input_LostFocus(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is TextBox))
            {
                Keyboard.ClearFocus();
            }
        }

        /// <summary>
        /// Current holds the last box that received keyboard focus. VRSetting_Show makes it
        /// focusable again when the window is shown.
        /// </summary>
        private void GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Current = sender as TextBox;
        }

        /// <summary>
        /// Runs on every coordinate box edit. It trims the typed value to two decimals, moves a
        /// preset-based edit into Custom under the custom plan, and saves.
        /// </summary>
        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            TextBox textBox = sender as TextBox;
            if (textBox == null) return;

            // Positive values that do not end in '.' or '0' are rounded to two decimals and
            // written back. For example, "1.234" becomes "1.23". The trailing '.' and '0' guards
            // let the user keep typing "1." or "1.50" without it being rewritten. Zero, negative
            // and unparsable text are left as typed.
            if (float.TryParse(textBox.Text, out _))
            {
                if (textBox.Text[textBox.Text.Length - 1] != '.' && float.Parse(textBox.Text) > 0.0f)
                {
                    if (textBox.Text[textBox.Text.Length - 1] != '0')
                        textBox.Text = Math.Round(float.Parse(textBox.Text), 2).ToString();
                }
            }

            // This step runs only when a preset (index 0 to 3) is selected and the box has
            // keyboard focus. Text set from code while the box is unfocused skips it, and once the
            // custom entry is selected Custom is left untouched here.
            if ((PlanSelection.SelectedIndex < 4) && textBox.IsKeyboardFocused)
            {
                // Custom starts as a full copy of the selected preset, so switching to custom
                // keeps every slot except the one being edited.
                for (int i = 0; i < Custom.Count; i++)
                {
                    switch (PlanSelection.SelectedIndex)
                    {
                        case 0:
                            Custom[i] = VivePlan[i];
                            break;
                        case 1:
                            Custom[i] = TundraPlan[i];
                            break;
                        case 2:
                            Custom[i] = QuestPlan[i];
                            break;
                        case 3:
                            Custom[i] = UTKPlan[i];
                            break;
                    }
                }

                float tempFloat;
                // RXPos through RZDeg map to slots 0 to 5, and LXPos through LZDeg map to slots 6
                // to 11. Text that does not parse keeps the value copied from the preset.
                switch (textBox.Name)
                {
                    case "RXPos":
                        Custom[0] = float.TryParse(RXPos.Text, out tempFloat) ? tempFloat : Custom[0];
                        break;
                    case "RYPos":
                        Custom[1] = float.TryParse(RYPos.Text, out tempFloat) ? tempFloat : Custom[1];
                        break;
                    case "RZPos":
                        Custom[2] = float.TryParse(RZPos.Text, out tempFloat) ? tempFloat : Custom[2];
                        break;

                    case "RXDeg":
                        Custom[3] = float.TryParse(RXDeg.Text, out tempFloat) ? tempFloat : Custom[3];
                        break;
                    case "RYDeg":
                        Custom[4] = float.TryParse(RYDeg.Text, out tempFloat) ? tempFloat : Custom[4];
                        break;
                    case "RZDeg":
                        Custom[5] = float.TryParse(RZDeg.Text, out tempFloat) ? tempFloat : Custom[5];
                        break;

                    case "LXPos":
                        Custom[6] = float.TryParse(LXPos.Text, out tempFloat) ? tempFloat : Custom[6];
                        break;
                    case "LYPos":
                        Custom[7] = float.TryParse(LYPos.Text, out tempFloat) ? tempFloat : Custom[7];
                        break;
                    case "LZPos":
                        Custom[8] = float.TryParse(LZPos.Text, out tempFloat) ? tempFloat : Custom[8];
                        break;

                    case "LXDeg":
                        Custom[9] = float.TryParse(LXDeg.Text, out tempFloat) ? tempFloat : Custom[9];
                        break;
                    case "LYDeg":
                        Custom[10] = float.TryParse(LYDeg.Text, out tempFloat) ? tempFloat : Custom[10];
                        break;
                    case "LZDeg":
                        Custom[11] = float.TryParse(LZDeg.Text, out tempFloat) ? tempFloat : Custom[11];
                        break;
                }

                // Index 4 is the custom entry. Changing the selection raises
                // Plan_SelectionChanged, so VRSetting_InitialData runs again with the edited
                // Custom.
                PlanSelection.SelectedIndex = 4;
            }

            // Save runs after every text change, including changes that did not touch Custom.
            Save();
        }

        private void SaveBtn(object sender, RoutedEventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Each step handler below follows the same pattern. It copies the selected preset into
        /// Custom, steps one box by a fixed amount, stores the new value in that box's slot,
        /// switches to the custom entry and saves. Position boxes step by 0.01 and degree boxes by
        /// 1.0.
        /// </summary>
        private void OnLXPos_Max(object sender, RoutedEventArgs e)
        {
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            // When the custom entry is already selected, no case matches, so Custom keeps its
            // current values and only the stepped slot changes.
            for (int i = 0; i < Custom.Count; i++)
            {
                switch (PlanSelection.SelectedIndex)
                {
                    case 0:
                        Custom[i] = VivePlan[i];
                        break;
                    case 1:
                        Custom[i] = TundraPlan[i];
                        break;
                    case 2:
                        Custom[i] = QuestPlan[i];
                        break;
                    case 3:
                        Custom[i] = UTKPlan[i];
                        break;
                }
            }

            // Example: LXPos "0.15" becomes 0.16, is shown as "0.16" and is stored in Custom[6].
            // If the text does not parse, nothing changes and Save is not called.
            if (float.TryParse(LXPos.Text, out float tempFloat))
            {
                tempFloat += 0.01f;
                // Formatting with F2 and the invariant culture always gives two decimals with '.',
                // so the text parses back under the en-US culture set above.
                LXPos.Text = tempFloat.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
                Custom[6] = tempFloat;
                PlanSelection.SelectedIndex = 4;

                Save();
            }
        }

        /// <summary>
        /// Steps LXPos down by 0.01 into slot 6; for example, "0.00" becomes "-0.01".
        /// </summary>
        private void OnLXPos_Min(object sender, RoutedEventArgs e)
        {
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            for (int i = 0; i < Custom.Count; i++)
            {
                switch (PlanSelection.SelectedIndex)
                {
                    case 0:
                        Custom[i] = VivePlan[i];
                        break;
                    case 1:
                        Custom[i] = TundraPlan[i];
                        break;
                    case 2:
                        Custom[i] = QuestPlan[i];
                        break;
                    case 3:
                        Custom[i] = UTKPlan[i];
                        break;
                }
            }

            if (float.TryParse(LXPos.Text, out float tempFloat))
            {
                tempFloat -= 0.01f;
                LXPos.Text = tempFloat.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
                Custom[6] = tempFloat;
                PlanSelection.SelectedIndex = 4;

                Save();
            }
        }

        /// <summary>
        /// Steps LYPos up by 0.01 into slot 7.
        /// </summary>
        private void OnLYPos_Max(object sender, RoutedEventArgs e)
        {
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            for (int i = 0; i < Custom.Count; i++)
            {
                switch (PlanSelection.SelectedIndex)
                {
                    case 0:
                        Custom[i] = VivePlan[i];
                        break;
                    case 1:
                        Custom[i] = TundraPlan[i];
                        break;
                    case 2:
                        Custom[i] = QuestPlan[i];
                        break;
                    case 3:
                        Custom[i] = UTKPlan[i];
                        break;
                }
            }

            if (float.TryParse(LYPos.Text, out float tempFloat))
            {
                tempFloat += 0.01f;
                LYPos.Text = tempFloat.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
                Custom[7] = tempFloat;
                PlanSelection.SelectedIndex = 4;

                Save();
            }
        }

        /// <summary>
        /// Steps LYPos down by 0.01 into slot 7.
        /// </summary>
        private void OnLYPos_Min(object sender, RoutedEventArgs e)
        {
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            for (int i = 0; i < Custom.Count; i++)
            {
                switch (PlanSelection.SelectedIndex)
                {
                    case 0:
                        Custom[i] = VivePlan[i];
                        break;
                    case 1:
                        Custom[i] = TundraPlan[i];
                        break;
                    case 2:
                        Custom[i] = QuestPlan[i];
                        break;
                    case 3:
                        Custom[i] = UTKPlan[i];
                        break;
                }
            }

            if (float.TryParse(LYPos.Text, out float tempFloat))
            {
                tempFloat -= 0.01f;
                LYPos.Text = tempFloat.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
                Custom[7] = tempFloat;
                PlanSelection.SelectedIndex = 4;

                Save();
            }
        }

        /// <summary>
        /// Steps LZPos up by 0.01 into slot 8.
        /// </summary>
        private void OnLZPos_Max(object sender, RoutedEventArgs e)
        {
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            for (int i = 0; i < Custom.Count; i++)
            {
                switch (PlanSelection.SelectedIndex)
                {
                    case 0:
                        Custom[i] = VivePlan[i];
                        break;
                    case 1:
                        Custom[i] = TundraPlan[i];
                        break;
                    case 2:
                        Custom[i] = QuestPlan[i];
                        break;
                    case 3:
                        Custom[i] = UTKPlan[i];
                        break;
                }
            }

            if (float.TryParse(LZPos.Text, out float tempFloat))
            {
                tempFloat += 0.01f;
                LZPos.Text = tempFloat.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
                Custom[8] = tempFloat;
                PlanSelection.SelectedIndex = 4;

                Save();
            }
        }

        /// <summary>
        /// Steps LZPos down by 0.01 into slot 8.
        /// </summary>
        private void OnLZPos_Min(object sender, RoutedEventArgs e)
        {
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            for (int i = 0; i < Custom.Count; i++)
            {
                switch (PlanSelection.SelectedIndex)
                {
                    case 0:
                        Custom[i] = VivePlan[i];
                        break;
                    case 1:
                        Custom[i] = TundraPlan[i];
                        break;
                    case 2:
                        Custom[i] = QuestPlan[i];
                        break;
                    case 3:
                        Custom[i] = UTKPlan[i];
                        break;
                }
            }

            if (float.TryParse(LZPos.Text, out float tempFloat))
            {
                tempFloat -= 0.01f;
                LZPos.Text = tempFloat.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
                Custom[8] = tempFloat;
                PlanSelection.SelectedIndex = 4;

                Save();
            }
        }

        /// <summary>
        /// Steps LXDeg up by 1.0 into slot 9; for example, "45.50" becomes "46.50". No wrap or
        /// limit is applied to the angle.
        /// </summary>
        private void OnLXDeg_Max(object sender, RoutedEventArgs e)
        {
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            for (int i = 0; i < Custom.Count; i++)
            {
                switch (PlanSelection.SelectedIndex)
                {
                    case 0:
                        Custom[i] = VivePlan[i];
                        break;
                    case 1:
                        Custom[i] = TundraPlan[i];
                        break;
                    case 2:
                        Custom[i] = QuestPlan[i];
                        break;
                    case 3:
                        Custom[i] = UTKPlan[i];
                        break;
                }
            }

            if (float.TryParse(LXDeg.Text, out float tempFloat))
            {
                tempFloat += 1.0f;
                LXDeg.Text = tempFloat.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
                Custom[9] = tempFloat;
                PlanSelection.SelectedIndex = 4;

                Save();
            }
        }

        /// <summary>
        /// Steps LXDeg down by 1.0 into slot 9.
        /// </summary>
        private void OnLXDeg_Min(object sender, RoutedEventArgs e)
        {
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            for (int i = 0; i < Custom.Count; i++)
            {
                switch (PlanSelection.SelectedIndex)
                {
                    case 0:
                        Custom[i] = VivePlan[i];
                        break;
                    case 1:
                        Custom[i] = TundraPlan[i];
                        break;
                    case 2:
                        Custom[i] = QuestPlan[i];
                        break;
                    case 3:
                        Custom[i] = UTKPlan[i];
                        break;
                }
            }

            if (float.TryParse(LXDeg.Text, out float tempFloat))
            {
                tempFloat -= 1.0f;
                LXDeg.Text = tempFloat.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
                Custom[9] = tempFloat;
                PlanSelection.SelectedIndex = 4;

                Save();
            }
        }
        /// <summary>
        /// Steps LYDeg up by 1.0 into slot 10.
        /// </summary>
        private void OnLYDeg_Max(object sender, RoutedEventArgs e)
        {
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            for (int i = 0; i < Custom.Count; i++)
            {
                switch (PlanSelection.SelectedIndex)
                {
                    case 0:
                        Custom[i] = VivePlan[i];
                        break;
                    case 1:
                        Custom[i] = TundraPlan[i];
                        break;
                    case 2:
                        Custom[i] = QuestPlan[i];
                        break;
                    case 3:
                        Custom[i] = UTKPlan[i];
                        break;
                }
            }

            if (float.TryParse(LYDeg.Text, out float tempFloat))
            {
                tempFloat += 1.0f;
                LYDeg.Text = tempFloat.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
                Custom[10] = tempFloat;
                PlanSelection.SelectedIndex = 4;

                Save();
            }
        }

        /// <summary>
        /// Steps LYDeg down by 1.0 into slot 10; for example, "0.00" becomes "-1.00".
        /// </summary>
        private void OnLYDeg_Min(object sender, RoutedEventArgs e)
        {
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            for (int i = 0; i < Custom.Count; i++)
            {
                switch (PlanSelection.SelectedIndex)
                {
                    case 0:
                        Custom[i] = VivePlan[i];
                        break;
                    case 1:
                        Custom[i] = TundraPlan[i];
                        break;
                    case 2:
                        Custom[i] = QuestPlan[i];
                        break;
                    case 3:
                        Custom[i] = UTKPlan[i];
                        break;
                }
            }

            if (float.TryParse(LYDeg.Text, out float tempFloat))
            {
                tempFloat -= 1.0f;
                LYDeg.Text = tempFloat.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
                Custom[10] = tempFloat;
                PlanSelection.SelectedIndex = 4;

                Save();
            }
        }
    }
}
