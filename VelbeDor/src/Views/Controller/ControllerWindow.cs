/*
 * Drives a window that previews live glove controller input and hosts several settings panels.
 * Init or a NavBar selection picks which one of six panels is visible. StartGloveDataGet reads
 * both gloves' input from _CalibrationManager and queues the drawing onto the UI thread, where it
 * redraws whichever of the two controller panels is showing. The same callback watches each hand's
 * thumb state, mirrors it into a checkbox and, outside initialization, plays a language-specific
 * voice clip when that state flips. The remaining handlers cover dragging, hiding and minimizing
 * the window and revealing the calibration centre marker.
 */
using Serilog;
using System;
using System.Drawing;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.TextFormatting;
using VelbeDor.Models;
using VelbeDor.Setting;

namespace VelbeDor.Views.Controller
{
    /// <summary>
    /// ControllerWindow 的互動邏輯
    /// </summary>
    public partial class ControllerWindow : Window
    {
        /// <summary>
        /// Stores the settings window, shows the panel for index (0 Controller, 1
        /// ControllerSetting, 2 VibrationFeedback, 3 VRSetting, 4 FirmwareSetting, 5
        /// GeneralSetting), then syncs the nav bar and refreshes the VR item and firmware panel. An
        /// index outside 0 to 5 matches no case and leaves every panel's visibility as it was, but
        /// it is still written to NavBar.SelectedIndex.
        /// </summary>
        public void Init(VelbeDor.Setting.HandSettingWindow handSettingWindow, int index)
        {
            // Overwritten on every Init, so the field always refers to the settings window passed
            // in by the latest call.
            _HandSettingWindow = handSettingWindow;
            // Each case sets all six panels explicitly so that exactly one is Visible. This table
            // must stay identical to the one in NavBar_SelectionChanged, or the panel shown would
            // depend on which path ran last.
            switch (index)
            {
                case 0:
                    Controller.Visibility = Visibility.Visible;
                    ControllerSetting.Visibility = Visibility.Hidden;
                    VibrationFeedback.Visibility = Visibility.Hidden;
                    GeneralSetting.Visibility = Visibility.Hidden;
                    VRSetting.Visibility = Visibility.Hidden;
                    FirmwareSetting.Visibility = Visibility.Hidden;
                    break;
                case 1:
                    Controller.Visibility = Visibility.Hidden;
                    ControllerSetting.Visibility = Visibility.Visible;
                    VibrationFeedback.Visibility = Visibility.Hidden;
                    GeneralSetting.Visibility = Visibility.Hidden;
                    VRSetting.Visibility = Visibility.Hidden;
                    FirmwareSetting.Visibility = Visibility.Hidden;
                    break;
                case 2:
                    Controller.Visibility = Visibility.Hidden;
                    ControllerSetting.Visibility = Visibility.Hidden;
                    VibrationFeedback.Visibility = Visibility.Visible;
                    GeneralSetting.Visibility = Visibility.Hidden;
                    VRSetting.Visibility = Visibility.Hidden;
                    FirmwareSetting.Visibility = Visibility.Hidden;
                    break;
                // Cases 3 to 5 list their assignments in a different order, but each still leaves
                // only its own panel Visible: 3 VRSetting, 4 FirmwareSetting, 5 GeneralSetting.
                case 3:
                    VRSetting.Visibility = Visibility.Visible;
                    GeneralSetting.Visibility = Visibility.Hidden;
                    Controller.Visibility = Visibility.Hidden;
                    ControllerSetting.Visibility = Visibility.Hidden;
                    VibrationFeedback.Visibility = Visibility.Hidden;
                    FirmwareSetting.Visibility = Visibility.Hidden;
                    break;
                case 4:
                    GeneralSetting.Visibility = Visibility.Hidden;
                    Controller.Visibility = Visibility.Hidden;
                    ControllerSetting.Visibility = Visibility.Hidden;
                    VibrationFeedback.Visibility = Visibility.Hidden;
                    VRSetting.Visibility = Visibility.Hidden;
                    FirmwareSetting.Visibility = Visibility.Visible;
                    break;
                case 5:
                    GeneralSetting.Visibility = Visibility.Visible;
                    Controller.Visibility = Visibility.Hidden;
                    ControllerSetting.Visibility = Visibility.Hidden;
                    VibrationFeedback.Visibility = Visibility.Hidden;
                    VRSetting.Visibility = Visibility.Hidden;
                    FirmwareSetting.Visibility = Visibility.Hidden;
                    break;

            }
            // Assigning a different index raises SelectionChanged, whose handler queues the same
            // panel switch at Render priority. With matching tables, that second pass leaves the
            // panels as this switch already set them.
            NavBar.SelectedIndex = index;

            // Both calls run after the panel switch on every Init, so the VR item's enabled state
            // reflects the glove link at the moment the window is opened.
            VRSetting_Enable();
            FirmwareSetting_Init();
        }
        /// <summary>
        /// Enables the VR settings nav item only while _CalibrationManager reports the glove input
        /// link as up, and disables it otherwise. A disabled item cannot be picked by clicking, so
        /// the user reaches the VR panel from the nav bar only while the link is up.
        /// </summary>
        public void VRSetting_Enable()
        {

            if (!_CalibrationManager.GetGloveInputLinkStatus())
            {
                Item_VRSetting.IsEnabled = false;
                return;
            }
            Item_VRSetting.IsEnabled = true;
        }
        /// <summary>
        /// Defers the panel switch through the Dispatcher at Render priority. The queued action
        /// reads NavBar.SelectedIndex when it runs, not when the event fired, so several quick
        /// changes settle on the latest index. A SelectedIndex of -1 (nothing selected) matches no
        /// case and leaves the panels unchanged.
        /// </summary>
        private void NavBar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() => {

                switch (NavBar.SelectedIndex)
                {
                    case 0:
                        Controller.Visibility = Visibility.Visible;
                        ControllerSetting.Visibility = Visibility.Hidden;
                        VibrationFeedback.Visibility = Visibility.Hidden;
                        GeneralSetting.Visibility = Visibility.Hidden;
                        VRSetting.Visibility = Visibility.Hidden;
                        FirmwareSetting.Visibility = Visibility.Hidden;
                        break;
                    case 1:
                        Controller.Visibility = Visibility.Hidden;
                        ControllerSetting.Visibility = Visibility.Visible;
                        VibrationFeedback.Visibility = Visibility.Hidden;
                        GeneralSetting.Visibility = Visibility.Hidden;
                        VRSetting.Visibility = Visibility.Hidden;
                        FirmwareSetting.Visibility = Visibility.Hidden;
                        break;
                    case 2:
                        Controller.Visibility = Visibility.Hidden;
                        ControllerSetting.Visibility = Visibility.Hidden;
                        VibrationFeedback.Visibility = Visibility.Visible;
                        GeneralSetting.Visibility = Visibility.Hidden;
                        VRSetting.Visibility = Visibility.Hidden;
                        FirmwareSetting.Visibility = Visibility.Hidden;
                        break;
                    case 3:
                        VRSetting.Visibility = Visibility.Visible;
                        GeneralSetting.Visibility = Visibility.Hidden;
                        Controller.Visibility = Visibility.Hidden;
                        ControllerSetting.Visibility = Visibility.Hidden;
                        VibrationFeedback.Visibility = Visibility.Hidden;
                        FirmwareSetting.Visibility = Visibility.Hidden;
                        break;
                    case 4:
                        GeneralSetting.Visibility = Visibility.Hidden;
                        Controller.Visibility = Visibility.Hidden;
                        ControllerSetting.Visibility = Visibility.Hidden;
                        VibrationFeedback.Visibility = Visibility.Hidden;
                        VRSetting.Visibility = Visibility.Hidden;
                        FirmwareSetting.Visibility = Visibility.Visible;
                        break;
                    case 5:
                        GeneralSetting.Visibility = Visibility.Visible;
                        Controller.Visibility = Visibility.Hidden;
                        ControllerSetting.Visibility = Visibility.Hidden;
                        VibrationFeedback.Visibility = Visibility.Hidden;
                        VRSetting.Visibility = Visibility.Hidden;
                        FirmwareSetting.Visibility = Visibility.Hidden;
                        break;

                }


            }));
        }
        /// <summary>
        /// Reads both gloves' input on the calling thread, then queues all control updates to the
        /// Dispatcher, because WPF controls may only be touched from the UI thread. Only the
        /// visible one of Controller or ControllerSetting is redrawn. With any other panel showing,
        /// only the thumb-state checks at the end run.
        /// </summary>
        private void StartGloveDataGet(object state)
        {
            // Both snapshots are taken before queuing, so the queued action draws the values
            // captured here even if it runs later.
            var inputData_LeftGlove = _CalibrationManager.GetGloveInputData(HandType.Left);
            var inputData_RightGlove = _CalibrationManager.GetGloveInputData(HandType.Right);
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() => {
                // Maps stick axes to canvas coordinates centred at (55, 55). For axes in -1..1, x
                // spans 0..110, and Y is inverted because screen Y grows downward. Example: joyX =
                // 0.5 and joyY = 0.5 give x = 82.5 and y = 27.5, up and to the right of centre.
                var x = 55f * (1 + inputData_LeftGlove.joyX);
                var y = 55f * (1 - inputData_LeftGlove.joyY);


                // Visibility is checked on every call because the shown panel can change between
                // calls. Controller is tested first, so it wins if both were visible.
                if (Controller.Visibility == Visibility.Visible)
                {

                    LJoystickPoint.Center = new System.Windows.Point(x, y);
                    // The label sits 9 left and 4 down from the dot so it moves with it. Example:
                    // a dot at (82.5, 27.5) puts the label at (73.5, 31.5).
                    LJoystickTextFollow.Center = new System.Windows.Point(x - 9, y + 4);
                    // Values are rounded to two places for display, e.g. 0.4567 shows as 0.46.
                    LJoystickText.Text = $"{Math.Round(inputData_LeftGlove.joyX, 2)}, {Math.Round(inputData_LeftGlove.joyY, 2)}";
                    // The stick counts as active only when both axes are non-zero or its button is
                    // pressed. A push along one axis alone, e.g. joyX = 0.8 with joyY = 0, falls
                    // to the inactive branch.
                    if ((inputData_LeftGlove.joyX != 0 && inputData_LeftGlove.joyY != 0) || (inputData_LeftGlove.joyButton == true))
                    {
                        // Within the active case, the pressed image appears only for the stick
                        // button. Deflection alone lights just the line and the active marker.
                        if (inputData_LeftGlove.joyButton)
                        {
                            LJoystickImg.Source = JoyActiveImg;
                        }
                        else
                        {
                            LJoystickImg.Source = JoyDefaultImg;
                        }

                        LJoystickLine.Stroke = ActiveColor;
                        LJoystickActive.Visibility = Visibility.Visible;

                    }
                    else
                    {
                        // Resets image, line and marker together so no part keeps the active look
                        // from a previous call.
                        LJoystickImg.Source = JoyDefaultImg;
                        LJoystickLine.Stroke = DefaultColor;
                        LJoystickActive.Visibility = Visibility.Hidden;
                    }

                    if (inputData_LeftGlove.aButton)
                    {
                        LBtnAImg.Source = ABtnActiveImg;
                        LBtnALine.Stroke = ActiveColor;
                        LBtnAActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LBtnAImg.Source = ABtnDefaultImg;
                        LBtnALine.Stroke = DefaultColor;
                        LBtnAActive.Visibility = Visibility.Hidden;
                    }

                    if (inputData_LeftGlove.bButton)
                    {
                        LBtnBImg.Source = BBtnActiveImg;
                        LBtnBLine.Stroke = ActiveColor;
                        LBtnBActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LBtnBImg.Source = BBtnDefaultImg;
                        LBtnBLine.Stroke = DefaultColor;
                        LBtnBActive.Visibility = Visibility.Hidden;
                    }

                    // Runs after the A and B blocks so that menu forces both to the active look
                    // over whatever their own checks set. Moved above them, the A and B else
                    // branches would undo it.
                    if (inputData_LeftGlove.menu)
                    {
                        LBtnAImg.Source = ABtnActiveImg;
                        LBtnALine.Stroke = ActiveColor;
                        LBtnAActive.Visibility = Visibility.Visible;

                        LBtnBImg.Source = BBtnActiveImg;
                        LBtnBLine.Stroke = ActiveColor;
                        LBtnBActive.Visibility = Visibility.Visible;
                    }

                    // Trigger, grip and trackpad each toggle the same trio of image, line stroke
                    // and active marker, all using the shared BtnActiveImg and BtnDefaultImg.
                    if (inputData_LeftGlove.trgButton)
                    {
                        LTriggerImg.Source = BtnActiveImg;
                        LTriggerLine.Stroke = ActiveColor;
                        LTriggerActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LTriggerImg.Source = BtnDefaultImg;
                        LTriggerLine.Stroke = DefaultColor;
                        LTriggerActive.Visibility = Visibility.Hidden;
                    }

                    if (inputData_LeftGlove.grabTouch)
                    {
                        LGripImg.Source = BtnActiveImg;
                        LGripLine.Stroke = ActiveColor;
                        LGripActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LGripImg.Source = BtnDefaultImg;
                        LGripLine.Stroke = DefaultColor;
                        LGripActive.Visibility = Visibility.Hidden;
                    }

                    if (inputData_LeftGlove.trackpad_touch)
                    {
                        LTrackPadImg.Source = BtnActiveImg;
                        LTrackPadLine.Stroke = ActiveColor;
                        LTrackPadActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LTrackPadImg.Source = BtnDefaultImg;
                        LTrackPadLine.Stroke = DefaultColor;
                        LTrackPadActive.Visibility = Visibility.Hidden;
                    }
                }
                else if (ControllerSetting.Visibility == Visibility.Visible)
                {
                    // The ControllerSetting panel shows a reduced left controller. The joystick
                    // position and text go to the 2-suffixed controls, but only images change:
                    // there are no lines or markers, and no A, B or menu buttons.
                    LJoystickPoint2.Center = new System.Windows.Point(x, y);
                    LJoystickTextFollow2.Center = new System.Windows.Point(x - 9, y + 4);
                    LJoystickText2.Text = $"{Math.Round(inputData_LeftGlove.joyX, 2)}, {Math.Round(inputData_LeftGlove.joyY, 2)}";
                    if ((inputData_LeftGlove.joyX != 0 && inputData_LeftGlove.joyY != 0) || (inputData_LeftGlove.joyButton == true))
                    {
                        if (inputData_LeftGlove.joyButton)
                        {
                            LJoystickImg2.Source = JoyActiveImg;
                        }
                        else
                        {
                            LJoystickImg2.Source = JoyDefaultImg;
                        }

                    }
                    else
                    {
                        LJoystickImg2.Source = JoyDefaultImg;
                    }

                    if (inputData_LeftGlove.trgButton)
                    {
                        LTriggerImg2.Source = BtnActiveImg;
                    }
                    else
                    {
                        LTriggerImg2.Source = BtnDefaultImg;
                    }

                    if (inputData_LeftGlove.grabTouch)
                    {
                        LGripImg2.Source = BtnActiveImg;
                    }
                    else
                    {
                        LGripImg2.Source = BtnDefaultImg;
                    }

                    if (inputData_LeftGlove.trackpad_touch)
                    {
                        LTrackPadImg2.Source = BtnActiveImg;
                    }
                    else
                    {
                        LTrackPadImg2.Source = BtnDefaultImg;
                    }
                }




                // Same mapping as for the left glove, reusing x and y for the right stick.
                x = 55f * (1 + inputData_RightGlove.joyX);
                y = 55f * (1 - inputData_RightGlove.joyY);






                // Mirrors the left-hand drawing on the R-prefixed controls, so the two hands
                // render alike only while both blocks are kept in step.
                if (Controller.Visibility == Visibility.Visible)
                {

                    RJoystickPoint.Center = new System.Windows.Point(x, y);
                    RJoystickTextFollow.Center = new System.Windows.Point(x - 9, y + 4);
                    RJoystickText.Text = $"{Math.Round(inputData_RightGlove.joyX, 2)}, {Math.Round(inputData_RightGlove.joyY, 2)}";
                    if ((inputData_RightGlove.joyX != 0 && inputData_RightGlove.joyY != 0) || (inputData_RightGlove.joyButton == true))
                    {
                        if (inputData_RightGlove.joyButton)
                        {
                            RJoystickImg.Source = JoyActiveImg;
                        }
                        else
                        {
                            RJoystickImg.Source = JoyDefaultImg;
                        }

                        RJoystickLine.Stroke = ActiveColor;
                        RJoystickActive.Visibility = Visibility.Visible;

                    }
                    else
                    {
                        RJoystickImg.Source = JoyDefaultImg;
                        RJoystickLine.Stroke = DefaultColor;
                        RJoystickActive.Visibility = Visibility.Hidden;
                    }

                    if (inputData_RightGlove.aButton)
                    {
                        RBtnAImg.Source = ABtnActiveImg;
                        RBtnALine.Stroke = ActiveColor;
                        RBtnAActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        RBtnAImg.Source = ABtnDefaultImg;
                        RBtnALine.Stroke = DefaultColor;
                        RBtnAActive.Visibility = Visibility.Hidden;
                    }


                    if (inputData_RightGlove.bButton)
                    {
                        RBtnBImg.Source = BBtnActiveImg;
                        RBtnBLine.Stroke = ActiveColor;
                        RBtnBActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        RBtnBImg.Source = BBtnDefaultImg;
                        RBtnBLine.Stroke = DefaultColor;
                        RBtnBActive.Visibility = Visibility.Hidden;
                    }

                    // As on the left, menu lights both A and B after their own checks have run.
                    if (inputData_RightGlove.menu)
                    {
                        RBtnAImg.Source = ABtnActiveImg;
                        RBtnALine.Stroke = ActiveColor;
                        RBtnAActive.Visibility = Visibility.Visible;

                        RBtnBImg.Source = BBtnActiveImg;
                        RBtnBLine.Stroke = ActiveColor;
                        RBtnBActive.Visibility = Visibility.Visible;
                    }

                    if (inputData_RightGlove.trgButton)
                    {
                        RTriggerImg.Source = BtnActiveImg;
                        RTriggerLine.Stroke = ActiveColor;
                        RTriggerActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        RTriggerImg.Source = BtnDefaultImg;
                        RTriggerLine.Stroke = DefaultColor;
                        RTriggerActive.Visibility = Visibility.Hidden;
                    }

                    if (inputData_RightGlove.grabTouch)
                    {
                        RGripImg.Source = BtnActiveImg;
                        RGripLine.Stroke = ActiveColor;
                        RGripActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        RGripImg.Source = BtnDefaultImg;
                        RGripLine.Stroke = DefaultColor;
                        RGripActive.Visibility = Visibility.Hidden;
                    }

                    if (inputData_RightGlove.trackpad_touch)
                    {
                        RTrackPadImg.Source = BtnActiveImg;
                        RTrackPadLine.Stroke = ActiveColor;
                        RTrackPadActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        RTrackPadImg.Source = BtnDefaultImg;
                        RTrackPadLine.Stroke = DefaultColor;
                        RTrackPadActive.Visibility = Visibility.Hidden;
                    }
                }
                else if (ControllerSetting.Visibility == Visibility.Visible)
                {
                    // A reduced right-hand copy for the ControllerSetting panel, matching the left
                    // one.
                    RJoystickPoint2.Center = new System.Windows.Point(x, y);
                    RJoystickTextFollow2.Center = new System.Windows.Point(x - 9, y + 4);
                    RJoystickText2.Text = $"{Math.Round(inputData_RightGlove.joyX, 2)}, {Math.Round(inputData_RightGlove.joyY, 2)}";
                    if ((inputData_RightGlove.joyX != 0 && inputData_RightGlove.joyY != 0) || (inputData_RightGlove.joyButton == true))
                    {
                        if (inputData_RightGlove.joyButton)
                        {
                            RJoystickImg2.Source = JoyActiveImg;
                        }
                        else
                        {
                            RJoystickImg2.Source = JoyDefaultImg;
                        }

                    }
                    else
                    {
                        RJoystickImg2.Source = JoyDefaultImg;
                    }

                    if (inputData_RightGlove.trgButton)
                    {
                        RTriggerImg2.Source = BtnActiveImg;
                    }
                    else
                    {
                        RTriggerImg2.Source = BtnDefaultImg;
                    }

                    if (inputData_RightGlove.grabTouch)
                    {
                        RGripImg2.Source = BtnActiveImg;
                    }
                    else
                    {
                        RGripImg2.Source = BtnDefaultImg;
                    }

                    if (inputData_RightGlove.trackpad_touch)
                    {
                        RTrackPadImg2.Source = BtnActiveImg;
                    }
                    else
                    {
                        RTrackPadImg2.Source = BtnDefaultImg;
                    }
                }




                // The checkbox serves as the last-seen thumb state, and a change is detected when
                // it differs from GetThumOn. IsChecked is a nullable bool, so a null checkbox
                // counts as different from either state.
                bool thumOn = _CalibrationManager.GetThumOn(HandType.Left);
                if (CheckBox_LTb.IsChecked != thumOn)
                {
                    // While _isInitializing is set, the checkbox is synced silently so that
                    // loading state does not trigger voice prompts.
                    if (!_isInitializing)
                    {
                        if (thumOn)
                        {
                            System.Media.SoundPlayer player = new System.Media.SoundPlayer();
                            // LanguageIndex "0", "1" and "2" select the zh, en and jp clips. Any
                            // other value leaves SoundLocation unset.
                            switch (OSCManager.LanguageIndex)
                            {
                                case "0":
                                    // Clip paths are built from the application base directory, so
                                    // the Icons/Media files must sit under the folder the program
                                    // runs from.
                                    player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/l_thumb_on_zh.wav";
                                    break;
                                case "1":
                                    player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/l_thumb_on_en.wav";
                                    break;
                                case "2":
                                    player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/l_thumb_on_jp.wav";
                                    break;
                            }
                            player.LoadAsync();
                            player.Play();
                        }
                        else
                        {
                            System.Media.SoundPlayer player = new System.Media.SoundPlayer();
                            switch (OSCManager.LanguageIndex)
                            {
                                case "0":
                                    player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/l_thumb_off_zh.wav";
                                    break;
                                case "1":
                                    player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/l_thumb_off_en.wav";
                                    break;
                                case "2":
                                    player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/l_thumb_off_jp.wav";
                                    break;
                            }

                            player.LoadAsync();
                            player.Play();
                        }
                    }
                    CheckBox_LTb.IsChecked = thumOn;
                    // Returning here skips the right-hand check for this call. When both hands
                    // change together, the right one is picked up on the next call.
                    return;
                }

                // Same change detection as the left hand, using CheckBox_RTb.
                bool RthumOn = _CalibrationManager.GetThumOn(HandType.Right);
                if (CheckBox_RTb.IsChecked != RthumOn)
                {
                    if (!_isInitializing)
                    {
                        if (RthumOn)
                        {
                            System.Media.SoundPlayer player = new System.Media.SoundPlayer();
                            switch (OSCManager.LanguageIndex)
                            {
                                case "0":
                                    player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/r_thumb_on_zh.wav";
                                    break;
                                case "1":
                                    player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/r_thumb_on_en.wav";
                                    break;
                                case "2":
                                    player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/r_thumb_on_jp.wav";
                                    break;
                            }
                            // Unlike the left-hand branch, Load reads the file synchronously on
                            // the UI thread before Play.
                            player.Load();
                            player.Play();
                        }
                        else
                        {
                            System.Media.SoundPlayer player = new System.Media.SoundPlayer();
                            switch (OSCManager.LanguageIndex)
                            {
                                case "0":
                                    player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/r_thumb_off_zh.wav";
                                    break;
                                case "1":
                                    player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/r_thumb_off_en.wav";
                                    break;
                                case "2":
                                    player.SoundLocation = AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/r_thumb_off_jp.wav";
                                    break;
                            }
                            player.Load();
                            player.Play();
                        }
                    }
                    // Updated even while initializing, so after any detected change the checkbox
                    // matches GetThumOn when the call ends.
                    CheckBox_RTb.IsChecked = RthumOn;
                }

            }));
        }

        /// <summary>
        /// Lets the window be moved by dragging this element with the left mouse button.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                try
                {
                    // DragMove throws InvalidOperationException unless the left button is down.
                    // The state check and the empty catch together cover a button released before
                    // this handler ran.
                    if (Mouse.LeftButton == MouseButtonState.Pressed)
                    {
                        DragMove();  // <<<<<<<<<直接這樣滑鼠按下左鍵後移動時就可拖動視窗
                    }
                }
                catch (InvalidOperationException)
                {

                }
            }
        }

        /// <summary>
        /// Hides rather than closes, so the same instance and its state stay alive and can be shown
        /// again after another Init.
        /// </summary>
        private void Exit_Btn(object sender, MouseButtonEventArgs e)
        {
            this.Hide();
        }
        private void Minimize_Btn(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Reveals the calibration centre marker only when _CalibrationManager reports a non-zero
        /// calibration count; with a count of zero nothing changes.
        /// </summary>
        private void ButtonCalibration(object sender, RoutedEventArgs e)
        {
            if (_CalibrationManager.GetCalibrationCount() == 0) return;

            Calib_CenterPoint.Visibility = Visibility.Visible;

        }

    }
}
