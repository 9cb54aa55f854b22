/*
 * Code-behind for a controller settings window. It loads per-hand calibration values from
 * `_CalibrationManager`, and the module and vibration switches from appSettings, into sliders,
 * labels and checkboxes, then pushes each user change back. Range sliders work on integer indices
 * that map to fractions through 0.1 + index/10, while dead-zone sliders move in steps of 0.05, and
 * labels are rebuilt as percentages on every change. Switches are persisted with
 * OpenExeConfiguration and Save, which is why InitSettingValues refreshes the section before
 * reading. A panel sequence drives center and range calibration, and another method compares the
 * assembly version with the one returned by GetVersionAsync.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls; 
using System.Configuration;
using System.Windows.Threading;
using System.Diagnostics;
using System.Net.Http;
using Newtonsoft.Json;
using System.Reflection;
using VelbeDor.Services;
using VelbeDor.Models;
using VelbeDor.Setting;
using VelbeDor.Extensions;
using System.Windows.Controls.Primitives;
using System.Threading.Tasks;

namespace VelbeDor.Views.Controller
{
    /// <summary> ControllerWindow.xaml の相互作用ロジック </summary>
    public partial class ControllerWindow : Window
    {
        /// <summary>
        /// 設定値を読み込み画面に反映する処理
        /// </summary>
        private void InitSettingValues()
        {
            // Makes the next AppSettings read come from the file on disk, so values written by the
            // Save calls in the handlers below are seen instead of the cached section.
            ConfigurationManager.RefreshSection("appSettings");

            //コントローラーOnOff
            Boolean controller_switch;
            // TryParse leaves false when the key is missing or the text is not a boolean, so the
            // module checkbox starts unchecked in those cases.
            Boolean.TryParse(ConfigurationManager.AppSettings["Controller_Module"], out controller_switch);
            CheckBox_Module.IsChecked = controller_switch;

            // These defaults are overwritten from the calibration manager in both hand blocks.
            // Here "left" and "right" mean the lower and upper end of a range, not the hand.
            float leftTrackpadValue = 0.5f;
            float rightTrackpadValue = 1.0f;

            float leftTriggerValue = 0.2f;
            float rightTriggerValue = 0.5f;

            float leftGrabValue = 0.5f;
            float rightGrabValue = 1.0f;

            float deadZone = 0.15f;

            //Left
            {
                // The start of each range comes from GetTrackpadValue, GetTriggerValueMin and
                // GetGrabValue, and the end from GetTrackpadValueMax, GetTriggerValue and
                // GetGrabValueMax. OnStartValueChanged and OnEndValueChanged write back with the
                // same pairing.
                leftTrackpadValue = _CalibrationManager.GetTrackpadValue(HandType.Left);
                rightTrackpadValue = _CalibrationManager.GetTrackpadValueMax(HandType.Left);

                leftTriggerValue = _CalibrationManager.GetTriggerValueMin(HandType.Left);
                rightTriggerValue = _CalibrationManager.GetTriggerValue(HandType.Left);

                leftGrabValue = _CalibrationManager.GetGrabValue(HandType.Left);
                rightGrabValue = _CalibrationManager.GetGrabValueMax(HandType.Left);

                deadZone = _CalibrationManager.GetDeadZone(HandType.Left);

                // A fraction becomes a slider index by truncating fraction*10 and subtracting one,
                // the inverse of 0.1 + index/10 used by the change handlers. For example, 0.5
                // gives 4 and 1.0 gives 9. Anything below 0.2 gives 0 or less and is clamped to
                // index 0.
                var indexS = (int)(leftTrackpadValue * 10) - 1;
                var indexE = (int)(rightTrackpadValue * 10) - 1;

                // Both ends are rounded to two decimals and shown as whole percentages, so 0.5 and
                // 1.0 give "50%-100%".
                TriggerRate_LTP.Text = Convert.ToInt32(Math.Round(leftTrackpadValue, 2) * 100).ToString() + "%-" + Convert.ToInt32(Math.Round(rightTrackpadValue, 2) * 100).ToString() + "%";

                SliderArrange_LTP.StartValue = indexS > 0 ? indexS : 0;

                SliderArrange_LTP.EndValue = indexE > 0 ? indexE : 0;

                SliderArrange_LTP.StartValue = indexS > 0 ? indexS : 0;

                TriggerRate_LTrg.Text = Convert.ToInt32(Math.Round(leftTriggerValue, 2) * 100).ToString() + "%-" + Convert.ToInt32(Math.Round(rightTriggerValue, 2) * 100).ToString() + "%";
                indexS = (int)(leftTriggerValue * 10) - 1;
                SliderArrange_LTrg.StartValue = indexS > 0 ? indexS : 0;
                indexE = (int)(rightTriggerValue * 10) - 1;
                SliderArrange_LTrg.EndValue = indexE > 0 ? indexE : 0;

                SliderArrange_LTrg.StartValue = indexS > 0 ? indexS : 0;


                TriggerRate_LGrp.Text = Convert.ToInt32(Math.Round(leftGrabValue, 2) * 100).ToString() + "%-" + Convert.ToInt32(Math.Round(rightGrabValue, 2) * 100).ToString() + "%";
                indexS = (int)(leftGrabValue * 10) - 1;
                SliderArrange_LGrp.StartValue = indexS > 0 ? indexS : 0;
                indexE = (int)(rightGrabValue * 10) - 1;
                SliderArrange_LGrp.EndValue = indexE > 0 ? indexE : 0;

                SliderArrange_LGrp.StartValue = indexS > 0 ? indexS : 0;


                // The dead zone is shown as a percentage, so 0.15 gives "15%".
                DeadZone_L.Text = Convert.ToInt32(Math.Round(deadZone, 2) * 100).ToString() + "%";
                // The dead-zone slider counts in 0.05 steps, so 0.15 becomes slider value 3.
                // TriggerRateSlider_LTP_ValueChanged reverses this with Value/20.
                DeadZoneSlider_L.Value = deadZone * 20;
            }


            //Right
            {
                leftTrackpadValue = _CalibrationManager.GetTrackpadValue(HandType.Right);
                rightTrackpadValue = _CalibrationManager.GetTrackpadValueMax(HandType.Right);

                leftTriggerValue = _CalibrationManager.GetTriggerValueMin(HandType.Right);
                rightTriggerValue = _CalibrationManager.GetTriggerValue(HandType.Right);

                leftGrabValue = _CalibrationManager.GetGrabValue(HandType.Right);
                rightGrabValue = _CalibrationManager.GetGrabValueMax(HandType.Right);

                deadZone = _CalibrationManager.GetDeadZone(HandType.Right);

                // Same conversions as the left block. The grab lines below inline the index
                // arithmetic instead of using indexS and indexE.
                TriggerRate_RTP.Text = Convert.ToInt32(Math.Round(leftTrackpadValue, 2) * 100).ToString() + "%-" + Convert.ToInt32(Math.Round(rightTrackpadValue, 2) * 100).ToString() + "%";
                var indexS = (int)(leftTrackpadValue * 10) - 1;
                SliderArrange_RTP.StartValue = indexS > 0 ? indexS : 0;

                var indexE = (int)(rightTrackpadValue * 10) - 1;
                SliderArrange_RTP.EndValue = indexE > 0 ? indexE : 0;

                SliderArrange_RTP.StartValue = indexS > 0 ? indexS : 0;

                TriggerRate_RTrg.Text = Convert.ToInt32(Math.Round(leftTriggerValue, 2) * 100).ToString() + "%-" + Convert.ToInt32(Math.Round(rightTriggerValue, 2) * 100).ToString() + "%";
                indexS = (int)(leftTriggerValue * 10) - 1;
                SliderArrange_RTrg.StartValue = indexS > 0 ? indexS : 0;
                indexE = (int)(rightTriggerValue * 10) - 1;
                SliderArrange_RTrg.EndValue = indexE > 0 ? indexE : 0;

                SliderArrange_RTrg.StartValue = indexS > 0 ? indexS : 0;

                TriggerRate_RGrp.Text = Convert.ToInt32(Math.Round(leftGrabValue, 2) * 100).ToString() + "%-" + Convert.ToInt32(Math.Round(rightGrabValue, 2) * 100).ToString() + "%";
                SliderArrange_RGrp.StartValue = (int)(leftGrabValue * 10) - 1 > 0 ? (int)(leftGrabValue * 10) - 1 : 0;
                SliderArrange_RGrp.EndValue = (int)(rightGrabValue * 10) - 1 > 0 ? (int)(rightGrabValue * 10) - 1 : 0;

                SliderArrange_RGrp.StartValue = (int)(leftGrabValue * 10) - 1 > 0 ? (int)(leftGrabValue * 10) - 1 : 0;

                DeadZone_R.Text = Convert.ToInt32(Math.Round(deadZone, 2) * 100).ToString() + "%";
                DeadZoneSlider_R.Value = deadZone * 20;

            }

            //Calib
            CheckBox_LTP.IsChecked = _CalibrationManager.GetTrackpadOn(HandType.Left);
            // The enable flags are read back per hand and input, so the checkboxes match the
            // stored calibration state.
            CheckBox_LTb.IsChecked = _CalibrationManager.GetThumOn(HandType.Left);
            CheckBox_LTrg.IsChecked = _CalibrationManager.GetTriggerOn(HandType.Left);
            CheckBox_LGrp.IsChecked = _CalibrationManager.GetGrabOn(HandType.Left);
            CheckBox_RTP.IsChecked = _CalibrationManager.GetTrackpadOn(HandType.Right);
            CheckBox_RTb.IsChecked = _CalibrationManager.GetThumOn(HandType.Right);
            CheckBox_RTrg.IsChecked = _CalibrationManager.GetTriggerOn(HandType.Right);
            CheckBox_RGrp.IsChecked = _CalibrationManager.GetGrabOn(HandType.Right);

            Boolean L_Vibration;
            // The vibration switches use the keys "L_Vibartion_Enable" and "R_Vibartion_Enable",
            // spelled exactly as the save handlers write them. The values are also pushed to the
            // device manager, so the device follows the file before the user touches a checkbox.
            Boolean.TryParse(ConfigurationManager.AppSettings["L_Vibartion_Enable"], out L_Vibration);
            CheckBox_LeftVibration.IsChecked = L_Vibration;
            ((DeviceManager)_DeviceManager).SetVibrationEnable(HandType.Left, L_Vibration);

            Boolean R_Vibration;
            Boolean.TryParse(ConfigurationManager.AppSettings["R_Vibartion_Enable"], out R_Vibration);
            CheckBox_RightVibration.IsChecked = R_Vibration;
            ((DeviceManager)_DeviceManager).SetVibrationEnable(HandType.Right, R_Vibration);
        }

        /// <summary>
        /// スライダーのValueChangedイベントハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベントの引数</param>
        private void TriggerRateSlider_LTP_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // One handler serves both dead-zone sliders and picks the hand by the control's Name,
            // so a slider with any other Name changes nothing.
            switch (((Slider)sender).Name)
            {
                case "DeadZoneSlider_L":
                            // If the label field is null, both the label update and the
                            // calibration update are skipped.
                            if (DeadZone_L != null)
                            {
                                // Each slider step is 5%: value 3 shows "15%" and stores 3/20 =
                                // 0.15 as the dead zone.
                                DeadZone_L.Text = (DeadZoneSlider_L.Value * 5) + "%";
                                _CalibrationManager?.SetDeadZone(HandType.Left, (float)(DeadZoneSlider_L.Value / 20));
                            }
                            break;
                case "DeadZoneSlider_R":
                            if (DeadZone_R != null)
                            {
                                DeadZone_R.Text = (DeadZoneSlider_R.Value * 5) + "%";
                                _CalibrationManager?.SetDeadZone(HandType.Right, (float)(DeadZoneSlider_R.Value / 20));
                            }
                            break;
            }
        }

        private void DeadZoneSlider_L_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Slider slider)
            {
                // The click position is measured from the slider's own top-left corner.
                var position = e.GetPosition(slider);

                // Jumps the slider to the clicked step by dividing the X offset by 8.89 and
                // rounding, so X = 26.67 gives 3. WPF's Slider keeps Value within its Minimum and
                // Maximum.
                slider.Value = Math.Round(position.X / 8.89f);

            }
        }

        /// <summary>
        /// The four vibration test buttons differ only in hand and in the second argument, 2 or 1.
        /// The last two arguments are 10 and 10 in all of them.
        /// </summary>
        private void LeftVibrationBtn1(object sender, RoutedEventArgs e)
        {
           (_DeviceManager as DeviceManager).SendVibration(HandType.Left, 2, 10, 10);
        }
        private void LeftVibrationBtn2(object sender, RoutedEventArgs e)
        {
            (_DeviceManager as DeviceManager).SendVibration(HandType.Left, 1, 10, 10);
        }

        private void RightVibrationBtn1(object sender, RoutedEventArgs e)
        {
            (_DeviceManager as DeviceManager).SendVibration(HandType.Right, 2, 10, 10);
        }
        private void RightVibrationBtn2(object sender, RoutedEventArgs e)
        {
            (_DeviceManager as DeviceManager).SendVibration(HandType.Right, 1, 10, 10);
        }


        /// <summary>
        /// トリガー変更イベントハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="newValue">変更後の値</param>
        private void OnStartValueChanged(object sender, double newValue)
        {
            // newValue is ignored. The handler reads StartValue and EndValue from the sender, so
            // the label always shows both ends of the range.
            if (sender is SliderArrange slider)
            {
                // The target setting is chosen by the control's Name, and unknown names fall to
                // the empty default.
                switch (slider.Name)
                {
                    case "SliderArrange_LTP":
                        {
                            // Index i is stored as 0.1 + i/10, so index 0 stores 0.1 and index 4
                            // stores 0.5. The label shows (i + 1) * 10, here 50%, which matches
                            // the stored fraction.
                            _CalibrationManager?.SetTrackpadValue(HandType.Left, (float)(0.1 + slider.StartValue / 10.0f));


                            TriggerRate_LTP.Text = ((slider.StartValue + 1) * 10) + "%-" + ((slider.EndValue + 1) * 10) + "%";
                            break;
                        }

                    case "SliderArrange_LTrg":
                        {
                            // For the trigger, the start of the range goes to SetTriggerValueMin,
                            // while the trackpad and grab starts go to the setters without a
                            // suffix.
                            _CalibrationManager?.SetTriggerValueMin(HandType.Left, (float)(0.1 + slider.StartValue / 10.0f));

                            TriggerRate_LTrg.Text = ((slider.StartValue + 1) * 10) + "%-" + ((slider.EndValue + 1) * 10) + "%";
                            break;
                        }
                    case "SliderArrange_LGrp":
                        {
                            _CalibrationManager?.SetGrabValue(HandType.Left, (float)(0.1 + slider.StartValue / 10.0f));

                            TriggerRate_LGrp.Text = ((slider.StartValue + 1) * 10) + "%-" + ((slider.EndValue + 1) * 10) + "%";
                            break;
                        }
                    case "SliderArrange_RTP":
                        {
                            _CalibrationManager?.SetTrackpadValue(HandType.Right, (float)(0.1 + slider.StartValue / 10.0f));

                            TriggerRate_RTP.Text = ((slider.StartValue + 1) * 10) + "%-" + ((slider.EndValue + 1) * 10) + "%";
                            break;
                        }

                    case "SliderArrange_RTrg":
                        {
                            _CalibrationManager?.SetTriggerValueMin(HandType.Right, (float)(0.1 + slider.StartValue / 10.0f));

                            TriggerRate_RTrg.Text = ((slider.StartValue + 1) * 10) + "%-" + ((slider.EndValue + 1) * 10) + "%";
                            break;
                        }
                    case "SliderArrange_RGrp":
                        {
                            _CalibrationManager?.SetGrabValue(HandType.Right, (float)(0.1 + slider.StartValue / 10.0f));

                            TriggerRate_RGrp.Text = ((slider.StartValue + 1) * 10) + "%-" + ((slider.EndValue + 1) * 10) + "%";
                            break;
                        }
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Mirror of OnStartValueChanged for the upper end. The EndValue index is stored through
        /// 0.1 + i/10 with the Max setter for trackpad and grab, and with SetTriggerValue for the
        /// trigger. Index 9 stores 1.0 and the label ends in "100%".
        /// </summary>
        private void OnEndValueChanged(object sender, double newValue)
        {
            if (sender is SliderArrange slider)
            {
                switch (slider.Name)
                {
                    case "SliderArrange_LTP":
                        {
                            _CalibrationManager?.SetTrackpadValueMax(HandType.Left, (float)(0.1 + slider.EndValue / 10.0f));

                            TriggerRate_LTP.Text = ((slider.StartValue + 1) * 10) + "%-" + ((slider.EndValue + 1) * 10) + "%";
                            break;
                        }

                    case "SliderArrange_LTrg":
                        {
                            _CalibrationManager?.SetTriggerValue(HandType.Left, (float)(0.1 + slider.EndValue / 10.0f));

                            TriggerRate_LTrg.Text = ((slider.StartValue + 1) * 10) + "%-" + ((slider.EndValue + 1) * 10) + "%";
                            break;
                        }
                    case "SliderArrange_LGrp":
                        {
                            _CalibrationManager?.SetGrabValueMax(HandType.Left, (float)(0.1 + slider.EndValue / 10.0f));

                            TriggerRate_LGrp.Text = ((slider.StartValue + 1) * 10) + "%-" + ((slider.EndValue + 1) * 10) + "%";
                            break;
                        }
                    case "SliderArrange_RTP":
                        {
                            _CalibrationManager?.SetTrackpadValueMax(HandType.Right, (float)(0.1 + slider.EndValue / 10.0f));

                            TriggerRate_RTP.Text = ((slider.StartValue + 1) * 10) + "%-" + ((slider.EndValue + 1) * 10) + "%";
                            break;
                        }

                    case "SliderArrange_RTrg":
                        {
                            _CalibrationManager?.SetTriggerValue(HandType.Right, (float)(0.1 + slider.EndValue / 10.0f));

                            TriggerRate_RTrg.Text = ((slider.StartValue + 1) * 10) + "%-" + ((slider.EndValue + 1) * 10) + "%";
                            break;
                        }
                    case "SliderArrange_RGrp":
                        {
                            _CalibrationManager?.SetGrabValueMax(HandType.Right, (float)(0.1 + slider.EndValue / 10.0f));

                            TriggerRate_RGrp.Text = ((slider.StartValue + 1) * 10) + "%-" + ((slider.EndValue + 1) * 10) + "%";
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Checking a range checkbox turns its caption white and enables that input in the
        /// calibration manager. The thumb boxes have no caption to recolor.
        /// </summary>
        public void OnChecked(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox cb)
            {
                switch (cb.Name)
                {
                    case "CheckBox_LTP":
                            // The caption is recolored only if its field is assigned, but the
                            // calibration update below runs either way.
                            if (TextBlock_LTP != null)
                            {
                                TextBlock_LTP.Foreground = Brushes.White;
                            }
                            _CalibrationManager?.SetTrackpadOn(HandType.Left, true);
                            break;

                    case "CheckBox_LTb":
                            // The thumb flag is written only when the stored value differs, so
                            // checking a box that already matches makes no call.
                            if (_CalibrationManager != null && !_CalibrationManager.GetThumOn(HandType.Left))
                            {
                                _CalibrationManager?.SetThumbOn(HandType.Left, true);
                            }
                            break;

                    case "CheckBox_LTrg":
                            if (TextBlock_LTrg != null)
                            {
                                TextBlock_LTrg.Foreground = Brushes.White;
                            }
                            _CalibrationManager?.SetTriggerOn(HandType.Left, true);
                            break;

                    case "CheckBox_LGrp":
                            if (TextBlock_LGrp != null)
                            {
                                TextBlock_LGrp.Foreground =Brushes.White;
                            }
                            _CalibrationManager?.SetGrabOn(HandType.Left, true);
                            break;

                    case "CheckBox_RTP":
                            if (TextBlock_RTP != null)
                            {
                                TextBlock_RTP.Foreground = Brushes.White;
                            }
                            _CalibrationManager?.SetTrackpadOn(HandType.Right, true);
                            break;

                    case "CheckBox_RTb":
                            if (_CalibrationManager != null && !_CalibrationManager.GetThumOn(HandType.Right))
                            {
                                _CalibrationManager?.SetThumbOn(HandType.Right, true);
                            }
                            break;

                    case "CheckBox_RTrg":
                            if (TextBlock_RTrg != null)
                            {
                                TextBlock_RTrg.Foreground = Brushes.White;
                            }
                            _CalibrationManager?.SetTriggerOn(HandType.Right, true);
                            break;

                    case "CheckBox_RGrp":
                            if (TextBlock_RGrp != null)
                            {
                                TextBlock_RGrp.Foreground = Brushes.White;
                            }
                            _CalibrationManager?.SetGrabOn(HandType.Right, true);
                            break;
                }
            }
        }
        /// <summary>
        /// Reverse of OnChecked: the caption turns gray and the matching enable flag is set to
        /// false.
        /// </summary>
        public void OnUnChecked(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox cb)
            {
                switch (cb.Name)
                {
                    case "CheckBox_LTP":
                            TextBlock_LTP.Foreground = Brushes.Gray;
                            _CalibrationManager?.SetTrackpadOn(HandType.Left, false);
                            break;

                    case "CheckBox_LTb":
                            // The thumb flag is cleared only if it is currently on.
                            if (_CalibrationManager != null && _CalibrationManager.GetThumOn(HandType.Left))
                            {
                                _CalibrationManager?.SetThumbOn(HandType.Left, false);
                            }
                            break;

                    case "CheckBox_LTrg":
                            TextBlock_LTrg.Foreground = Brushes.Gray;
                            _CalibrationManager?.SetTriggerOn(HandType.Left, false);
                            break;

                    case "CheckBox_LGrp":
                            TextBlock_LGrp.Foreground = Brushes.Gray;
                            _CalibrationManager?.SetGrabOn(HandType.Left, false);
                            break;

                    case "CheckBox_RTP":
                            TextBlock_RTP.Foreground = Brushes.Gray;
                            _CalibrationManager?.SetTrackpadOn(HandType.Right, false);
                            break;

                    case "CheckBox_RTb":
                            if (_CalibrationManager != null && _CalibrationManager.GetThumOn(HandType.Right))
                            {
                                _CalibrationManager?.SetThumbOn(HandType.Right, false);
                            }
                            break;

                    case "CheckBox_RTrg":
                            TextBlock_RTrg.Foreground = Brushes.Gray;
                            _CalibrationManager?.SetTriggerOn(HandType.Right, false);
                            break;

                    case "CheckBox_RGrp":
                            TextBlock_RGrp.Foreground = Brushes.Gray;
                            _CalibrationManager?.SetGrabOn(HandType.Right, false);
                            break;
                }
            }
        }


        public void OnLeftVibrationChecked(object sender, RoutedEventArgs e)
        {
            // Each vibration handler opens the exe configuration, updates the device manager and
            // writes "true" or "false" under the same key InitSettingValues reads. While
            // _DeviceManager is null, nothing is changed or saved.
            var c = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (_DeviceManager != null)
            {
                (_DeviceManager as DeviceManager).SetVibrationEnable(HandType.Left, true);
                c.AppSettings.Settings["L_Vibartion_Enable"].Value = "true";
                // Save writes the file. A later read sees the new value only after a
                // RefreshSection, such as the one at the start of InitSettingValues.
                c.Save();
            }
        }
        public void OnRightVibrationChecked(object sender, RoutedEventArgs e)
        {
            var c = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (_DeviceManager != null)
            {
                (_DeviceManager as DeviceManager)?.SetVibrationEnable(HandType.Right, true);
                c.AppSettings.Settings["R_Vibartion_Enable"].Value = "true";
                c.Save();
            }
        }
        public void OnLeftVibrationUnChecked(object sender, RoutedEventArgs e)
        {
            var c = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (_DeviceManager != null)
            {
                (_DeviceManager as DeviceManager)?.SetVibrationEnable(HandType.Left, false);
                c.AppSettings.Settings["L_Vibartion_Enable"].Value = "false";
                c.Save();
            }

        }
        public void OnRightVibrationUnChecked(object sender, RoutedEventArgs e)
        {
            var c = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            if (_DeviceManager != null)
            {
                (_DeviceManager as DeviceManager)?.SetVibrationEnable(HandType.Right, false);
                c.AppSettings.Settings["R_Vibartion_Enable"].Value = "false";
                c.Save();
            }
        }


        /// <summary>
        /// Resets the stored calibration first, then rereads everything into the controls.
        /// Rereading in the other order would display the old values.
        /// </summary>
        private void ControllerSetting_Reset(object sender, RoutedEventArgs e)
        {
            _CalibrationManager?.ResetControllerValue();

            InitSettingValues();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Sets a static flag on ServiceCollectionExtensions for the rest of the process and
            // persists the same choice under "Controller_Module", the key InitSettingValues reads
            // at load.
            ServiceCollectionExtensions.isControllerModule = true;
            var c = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            c.AppSettings.Settings["Controller_Module"].Value = "true";
            c.Save();
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Mirror of CheckBox_Checked, clearing both the static flag and the stored value.
            ServiceCollectionExtensions.isControllerModule = false;
            var c = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            c.AppSettings.Settings["Controller_Module"].Value = "false";
            c.Save();
        }

        private void HandleMouseEnter1(object sender, MouseEventArgs e)
        {
            // Each popup stays open only while the pointer is over the element that raises these
            // enter and leave events.
            popup1.IsOpen = true;
        }

        private void HandleMouseLeave1(object sender, MouseEventArgs e)
        {
            popup1.IsOpen = false;
        }
        private void HandleMouseEnter2(object sender, MouseEventArgs e)
        {
            popup2.IsOpen = true;
        }

        private void HandleMouseLeave2(object sender, MouseEventArgs e)
        {
            popup2.IsOpen = false;
        }

        private void Click_Help(object sender, RoutedEventArgs e)
        {
            // The URL comes from a resource, and FindResource throws if the key is missing.
            // UseShellExecute lets the operating system open it with its default handler.
            String uriString = (string)this.FindResource("Controller_Help_Url");
            ProcessStartInfo sInfo = new ProcessStartInfo(uriString)
            {
                FileName = uriString,
                UseShellExecute = true
            };
            Process.Start(sInfo);
        }

        //トラッキングエリア設定
        private void Exit(object sender, RoutedEventArgs e)
        {
            // Closing the center panel only hides it and starts no capture.
            this.Calib_CenterPoint.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Calibration flow: the CenterPoint panel leads through Calibration to the Area panel,
        /// then through Calibration1 to the Fin panel. Calib_Restart returns from there to
        /// CenterPoint.
        /// </summary>
        private void ButtonCalibration1(object sender, RoutedEventArgs e)
        {
            this.Calibration();
        }

        // Calibration Center
        public void Calibration()
        {
            // The center is captured first, then range capture starts. Recording runs while the
            // Area panel is shown, until Calibration1 stops it.
            this.JoyCalibCenter();
            this.JoyCalibRange(true);

            // 表示切り替え
            this.Calib_CenterPoint.Visibility = Visibility.Hidden;
            this.Calib_Area.Visibility = Visibility.Visible;
        }
        public void JoyCalibCenter()
        {
            // Called directly on _CalibrationManager, so it must be set before the calibration
            // buttons are used.
            _CalibrationManager.CalibrationCenterData();
        }
        public void JoyCalibRange(bool control)
        {
            // true starts range capture and false stops it. Calibration1 supplies the stop that
            // matches the start in Calibration.
            if (control)
            {
                _CalibrationManager.StartCalibrationRangeData();
            }
            else
            {
                _CalibrationManager.StopCalibrationRangeData();
            }
        }

        // Tracking Area(Range)
        public void Exit1(object sender, RoutedEventArgs e)
        {
            // Only hides the Area panel. Range capture is stopped by Calibration1.
            this.Calib_Area.Visibility = Visibility.Hidden;
        }
        private void ButtonCalibration2(object sender, RoutedEventArgs e)
        {
            this.Calibration1();
        }

        public void Calibration1()
        {
            // Stops range capture before switching to the finish panel.
            this.JoyCalibRange(false);

            // 表示切り替え
            this.Calib_Area.Visibility = Visibility.Hidden;
            this.Calib_Fin.Visibility = Visibility.Visible;
        }

        private void Exit2(object sender, RoutedEventArgs e)
        {
            this.Calib_Fin.Visibility = Visibility.Hidden;
        }

        private void Calib_Restart(object sender, RoutedEventArgs e)
        {
            // Returns to the center panel. The center is captured again only when
            // ButtonCalibration1 is pressed.
            this.Calib_Fin.Visibility = Visibility.Hidden;
            this.Calib_CenterPoint.Visibility = Visibility.Visible;
        }
        private void Calib_Finish(object sender, RoutedEventArgs e)
        {
            // Closing the finish panel only hides it.
            this.Calib_Fin.Visibility = Visibility.Hidden;
        }
        private async Task GeneralSetting_ShowAsync()
        {
            // Shows the "checking" text from resources and hides the update button until the
            // result is known.
            check_button.Visibility = Visibility.Hidden;
            Text_CheckVersion.Visibility = Visibility.Visible;

            Text_CheckVersion.Text = (string)this.FindResource("Setting_Checking");

            Text_Version.Text = "v" + Assembly.GetExecutingAssembly().GetName().Version;
            // The URL is built from ServiceCollectionExtensions.IP, and the returned string is
            // awaited before any visibility changes.
            string apiResult = await GetVersionAsync("http://" + ServiceCollectionExtensions.IP + "/lorritra/get_version");

            // On a null or empty result nothing changes, so the "checking" text stays visible.
            if (!string.IsNullOrEmpty(apiResult))
            {
                // The Version constructor needs a dotted numeric string such as "1.3" and throws
                // on other text.
                Version softwareVersion = new Version(apiResult);
                if (Assembly.GetExecutingAssembly().GetName().Version.CompareTo(softwareVersion) < 0)
                {
                    check_button.Visibility = Visibility.Visible;
                    Text_CheckVersion.Visibility = Visibility.Hidden;
                }
                else
                {
                    check_button.Visibility = Visibility.Hidden;
                    Text_CheckVersion.Visibility = Visibility.Visible;
                    Text_CheckVersion.Text = (string)this.FindResource("Setting_LatestVersion");
                }
            }
        }
        private void VMC_Unchecked(object sender, RoutedEventArgs e)
        {
            // Stops VMC sending on the OSCManager singleton, then calls DataWrite on it.
            OSCManager.Instance.StopSend(OSCManager.ConnectType.VMC);
            OSCManager.Instance.DataWrite();
            // Only when VMC_Checker is true are the VMC_IP and VMC_Port input resources pointed
            // back at InputNormal.
            if (VMC_Checker == true)
            {
                VMC_IP.Resources.Source = InputNormal;
                VMC_Port.Resources.Source = InputNormal;
            }
        }
    }
}
