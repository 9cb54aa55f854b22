/*
 * Handles the VR offset calibration section of the controller window and sets up its firmware
 * panel. Each arrow-button handler does the same steps in order. It copies the chosen preset plan
 * into the shared Custom list, nudges one text box value, stores that value in Custom, switches
 * the plan selector to the custom entry and calls Save. Save reads all twelve offset text boxes
 * back into the offset fields, posts them as JSON to a local HTTP endpoint, and writes the plan
 * choice to the application config file. The firmware part builds the serial-port map and
 * sub-windows, resets the four device panels to a disconnected look, and starts a two-second
 * polling timer.
 */
using AutoUpdaterDotNET;
using Microsoft.Win32;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO.Ports;
using System.Management;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using VelbeDor.Models;
using VelbeDor.Utils;
using VelbeDor.Views.Setting;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using Timer = System.Threading.Timer;

namespace VelbeDor.Views.Controller;

/// <summary>
/// ControllerWindow.xaml 的互動邏輯
/// </summary>
public partial class ControllerWindow
{
    #region VRSetting_左手Z角度_Max

    /// <summary>
    /// Raises the left-hand Z angle by one degree. Custom is first refilled from the preset
    /// currently selected, so the custom plan starts from the values the user was looking at. The
    /// new value goes into Custom[11], the last of the twelve slots, matching the twelfth field of
    /// the string that Save writes.
    /// </summary>
    private void OnLZDeg_Max(object sender, RoutedEventArgs e)
    {
        // Switches the UI thread to en-US culture so the culture-dependent TryParse below treats
        // "." as the decimal separator. This matches the invariant-culture text that the handlers
        // and Save write back. The change stays in effect for the thread after the handler
        // returns.
        CultureInfo customCulture = new CultureInfo("en-US");
        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;
        // Copies the preset one element at a time, so each preset list must have at least
        // Custom.Count entries. This runs before the text box is parsed, so Custom is refilled
        // even when the box holds no number.
        for (int i = 0; i < Custom.Count; i++)
        {
            // Indices 0–3 select a preset. When the custom entry (4) or no entry is selected, no
            // case matches and Custom keeps its current values.
            switch (PlanSelection.SelectedIndex)
            {
                // VIVE
                case 0:
                    Custom[i] = VivePlan[i];
                    break;

                // Kurotora
                case 1:
                    Custom[i] = TundraPlan[i];
                    break;

                // Quest
                case 2:
                    Custom[i] = QuestPlan[i];
                    break;

                // UTK
                case 3:
                    Custom[i] = UTKPlan[i];
                    break;
            }
        }
        // On a parse failure nothing else happens: the selector does not change and Save is not
        // called. Example: "12.00" becomes 13 and is shown as "13.00".
        if (float.TryParse(LZDeg.Text, out float value))
        {
            // 增加數據
            value += 1.00f;

            // 回存字符串到文字框
            LZDeg.Text = value.ToString("F2", CultureInfo.InvariantCulture);

            // 保存數據到 Custom
            Custom[11] = value;

            // Index 4 is the custom entry, so any nudge moves the selection away from the preset
            // it started from. It is selected before saving, so the custom values are stored.
            PlanSelection.SelectedIndex = 4;

            // Save reads the text boxes again rather than Custom, so the text written above is
            // what reaches the offset fields and the config.
            Save();
        }
    }

    #endregion VRSetting_左手Z角度_Max

    #region VRSetting_左手Z角度_Min

    /// <summary>
    /// Lowers the left-hand Z angle by one degree. It follows the same steps as the raising
    /// handler, with the sign of the step reversed. Example: "0.00" becomes -1 and is shown as
    /// "-1.00", which is stored in Custom[11].
    /// </summary>
    private void OnLZDeg_Min(object sender, RoutedEventArgs e)
    {
        // Same culture switch as in the other handlers, so "." is read as the decimal point below.
        CultureInfo customCulture = new CultureInfo("en-US");
        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;
        // The selected preset overwrites Custom before the edit, so a nudge made while a preset is
        // shown starts from that preset's numbers, not from earlier custom values.
        for (int i = 0; i < Custom.Count; i++)
        {
            switch (PlanSelection.SelectedIndex)
            {
                // VIVE
                case 0:
                    Custom[i] = VivePlan[i];
                    break;

                // Kurotora
                case 1:
                    Custom[i] = TundraPlan[i];
                    break;

                // Quest
                case 2:
                    Custom[i] = QuestPlan[i];
                    break;

                // UTK
                case 3:
                    Custom[i] = UTKPlan[i];
                    break;
            }
        }
        // Because the value is re-parsed from the two-decimal text on each click, float rounding
        // from earlier clicks does not build up.
        if (float.TryParse(LZDeg.Text, out float value))
        {
            // 減少數據
            value -= 1.00f;

            // 回存字符串到文字框
            LZDeg.Text = value.ToString("F2", CultureInfo.InvariantCulture);

            // 保存數據到 Custom
            Custom[11] = value;

            // Selecting the custom entry before Save makes Save store the custom value string as
            // well as the index.
            PlanSelection.SelectedIndex = 4;

            Save();
        }
    }

    #endregion VRSetting_左手Z角度_Min

    #region VRSetting_X位置_Max

    /// <summary>
    /// Raises the right-hand X position by 0.01 and stores it in Custom[0], the first field of the
    /// custom value string. Positions step by 0.01 and angles step by 1.00. Example: "0.25" becomes
    /// 0.26 and is shown as "0.26".
    /// </summary>
    private void OnRXPos_Max(object sender, RoutedEventArgs e)
    {
        // Sets the thread culture to en-US for the culture-dependent parse that follows.
        CultureInfo customCulture = new CultureInfo("en-US");
        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;
        // Refills Custom from the active preset so the one edited slot changes and the other
        // eleven keep the preset values.
        for (int i = 0; i < Custom.Count; i++)
        {
            switch (PlanSelection.SelectedIndex)
            {
                // VIVE
                case 0:
                    Custom[i] = VivePlan[i];
                    break;

                // Kurotora
                case 1:
                    Custom[i] = TundraPlan[i];
                    break;

                // Quest
                case 2:
                    Custom[i] = QuestPlan[i];
                    break;

                // UTK
                case 3:
                    Custom[i] = UTKPlan[i];
                    break;
            }
        }
        // The text is parsed with the thread culture, while Save parses it again with the
        // invariant culture. Both read "." as the decimal point.
        if (float.TryParse(RXPos.Text, out var value))
        {
            // 增加數據
            value += 0.01f;

            // 回存字符串到文字框
            RXPos.Text = value.ToString("F2", CultureInfo.InvariantCulture);

            // 保存數據到 Custom
            Custom[0] = value;

            // Once the selector shows the custom entry, later clicks find no preset case, so
            // Custom keeps building on its own values.
            PlanSelection.SelectedIndex = 4;

            // Save pushes all twelve offsets at once, not only the one just changed.
            Save();
        }
    }

    #endregion VRSetting_X位置_Max

    #region VRSetting_X位置_Min

    /// <summary>
    /// Lowers the right-hand X position by 0.01 into Custom[0]. Example: "0.00" becomes -0.01 and
    /// is shown as "-0.01". Negative offsets are allowed; no lower bound is checked.
    /// </summary>
    private void OnRXPos_Min(object sender, RoutedEventArgs e)
    {
        CultureInfo customCulture = new CultureInfo("en-US");
        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;
        // Same preset copy as in the raising handler; it must run before Custom[0] is set, or the
        // new value would be overwritten.
        for (int i = 0; i < Custom.Count; i++)
        {
            switch (PlanSelection.SelectedIndex)
            {
                // VIVE
                case 0:
                    Custom[i] = VivePlan[i];
                    break;

                // Kurotora
                case 1:
                    Custom[i] = TundraPlan[i];
                    break;

                // Quest
                case 2:
                    Custom[i] = QuestPlan[i];
                    break;

                // UTK
                case 3:
                    Custom[i] = UTKPlan[i];
                    break;
            }
        }
        // Nothing is saved or reselected when the box holds text that is not a number.
        if (float.TryParse(RXPos.Text, out var value))
        {
            // 減少數據
            value -= 0.01f;

            // 回存字符串到文字框
            RXPos.Text = value.ToString("F2", CultureInfo.InvariantCulture);

            // 保存數據到 Custom
            Custom[0] = value;

            // Marks the plan as custom so the nudged value is persisted under the custom config
            // keys.
            PlanSelection.SelectedIndex = 4;

            Save();
        }
    }

    #endregion VRSetting_X位置_Min

    #region VRSetting_Y位置_Max

    /// <summary>
    /// Raises the right-hand Y position by 0.01 and stores it in Custom[1], the second field of the
    /// custom value string.
    /// </summary>
    private void OnRYPos_Max(object sender, RoutedEventArgs e)
    {
        CultureInfo customCulture = new CultureInfo("en-US");
        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;
        // The preset list copied depends only on the selector's index at the time of the click.
        for (int i = 0; i < Custom.Count; i++)
        {
            switch (PlanSelection.SelectedIndex)
            {
                // VIVE
                case 0:
                    Custom[i] = VivePlan[i];
                    break;

                // Kurotora
                case 1:
                    Custom[i] = TundraPlan[i];
                    break;

                // Quest
                case 2:
                    Custom[i] = QuestPlan[i];
                    break;

                // UTK
                case 3:
                    Custom[i] = UTKPlan[i];
                    break;
            }
        }
        // Example: "1.10" becomes about 1.11 and is shown as "1.11".
        if (float.TryParse(RYPos.Text, out var value))
        {
            // 增加數據
            value += 0.01f;

            // 回存字符串到文字框
            RYPos.Text = value.ToString("F2", CultureInfo.InvariantCulture);

            // 保存數據到 Custom
            Custom[1] = value;

            // Custom stays in the same order as the string Save writes: right position x, y, z,
            // then right angle x, y, z, then the same six for the left hand.
            PlanSelection.SelectedIndex = 4;

            Save();
        }
    }

    #endregion VRSetting_Y位置_Max

    #region VRSetting_Y位置_Min

    /// <summary>
    /// Lowers the right-hand Y position by 0.01 into Custom[1]; otherwise the same as the raising
    /// handler.
    /// </summary>
    private void OnRYPos_Min(object sender, RoutedEventArgs e)
    {
        CultureInfo customCulture = new CultureInfo("en-US");
        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;
        // Refills Custom from the active preset before the edit.
        for (int i = 0; i < Custom.Count; i++)
        {
            switch (PlanSelection.SelectedIndex)
            {
                // VIVE
                case 0:
                    Custom[i] = VivePlan[i];
                    break;

                // Kurotora
                case 1:
                    Custom[i] = TundraPlan[i];
                    break;

                // Quest
                case 2:
                    Custom[i] = QuestPlan[i];
                    break;

                // UTK
                case 3:
                    Custom[i] = UTKPlan[i];
                    break;
            }
        }
        // Example: "0.05" becomes about 0.04 and is shown as "0.04".
        if (float.TryParse(RYPos.Text, out var value))
        {
            // 減少數據
            value -= 0.01f;

            // 回存字符串到文字框
            RYPos.Text = value.ToString("F2", CultureInfo.InvariantCulture);

            // 保存數據到 Custom
            Custom[1] = value;

            // Switches to the custom entry before saving, so the config records index 4 and the
            // custom values.
            PlanSelection.SelectedIndex = 4;

            Save();
        }
    }

    #endregion VRSetting_Y位置_Min

    #region VRSetting_Z位置_Max

    /// <summary>
    /// Raises the right-hand Z position by 0.01 into Custom[2]. Custom and the text box hold the
    /// displayed sign, while Save stores the negated value in the offset field. Example: text
    /// "0.20" becomes "0.21", and Right_z_offset_position becomes -0.21.
    /// </summary>
    private void OnRZPos_Max(object sender, RoutedEventArgs e)
    {
        CultureInfo customCulture = new CultureInfo("en-US");
        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;
        // Copies the active preset into Custom before the Z slot is changed.
        for (int i = 0; i < Custom.Count; i++)
        {
            switch (PlanSelection.SelectedIndex)
            {
                // VIVE
                case 0:
                    Custom[i] = VivePlan[i];
                    break;

                // Kurotora
                case 1:
                    Custom[i] = TundraPlan[i];
                    break;

                // Quest
                case 2:
                    Custom[i] = QuestPlan[i];
                    break;

                // UTK
                case 3:
                    Custom[i] = UTKPlan[i];
                    break;
            }
        }
        // The value here has the sign shown to the user; the negation happens only inside Save.
        if (float.TryParse(RZPos.Text, out var value))
        {
            // 增加數據
            value += 0.01f;

            // 回存字符串到文字框
            RZPos.Text = value.ToString("F2", CultureInfo.InvariantCulture);

            // 保存數據到 Custom
            Custom[2] = value;

            // Selecting the custom entry here lets Save write the Z value back with its displayed
            // sign, since Save negates the field again.
            PlanSelection.SelectedIndex = 4;

            Save();
        }
    }

    #endregion VRSetting_Z位置_Max

    #region VRSetting_Z位置_Min

    /// <summary>
    /// Lowers the right-hand Z position by 0.01 into Custom[2]. Example: "0.00" becomes "-0.01", so
    /// Save sets Right_z_offset_position to 0.01.
    /// </summary>
    private void OnRZPos_Min(object sender, RoutedEventArgs e)
    {
        CultureInfo customCulture = new CultureInfo("en-US");
        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;
        // Refills Custom from the active preset first.
        for (int i = 0; i < Custom.Count; i++)
        {
            switch (PlanSelection.SelectedIndex)
            {
                // VIVE
                case 0:
                    Custom[i] = VivePlan[i];
                    break;

                // Kurotora
                case 1:
                    Custom[i] = TundraPlan[i];
                    break;

                // Quest
                case 2:
                    Custom[i] = QuestPlan[i];
                    break;

                // UTK
                case 3:
                    Custom[i] = UTKPlan[i];
                    break;
            }
        }
        // Parses the displayed, un-negated Z value.
        if (float.TryParse(RZPos.Text, out var value))
        {
            // 減少數據
            value -= 0.01f;

            // 回存字符串到文字框
            RZPos.Text = value.ToString("F2", CultureInfo.InvariantCulture);

            // 保存數據到 Custom
            Custom[2] = value;

            // Makes Save keep this value under the custom plan.
            PlanSelection.SelectedIndex = 4;

            Save();
        }
    }

    #endregion VRSetting_Z位置_Min

    #region VRSetting_X角度_Max

    /// <summary>
    /// Raises the right-hand X angle by one degree into Custom[3]. Example: "90.00" becomes
    /// "91.00". No wrap-around or limit is applied to the angle.
    /// </summary>
    private void OnRXDeg_Max(object sender, RoutedEventArgs e)
    {
        CultureInfo customCulture = new CultureInfo("en-US");
        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;
        // Refills Custom from the active preset first.
        for (int i = 0; i < Custom.Count; i++)
        {
            switch (PlanSelection.SelectedIndex)
            {
                // VIVE
                case 0:
                    Custom[i] = VivePlan[i];
                    break;

                // Kurotora
                case 1:
                    Custom[i] = TundraPlan[i];
                    break;

                // Quest
                case 2:
                    Custom[i] = QuestPlan[i];
                    break;

                // UTK
                case 3:
                    Custom[i] = UTKPlan[i];
                    break;
            }
        }
        // Angles step by 1.00, a hundred times the position step.
        if (float.TryParse(RXDeg.Text, out var value))
        {
            // 增加數據
            value += 1.00f;

            // 回存字符串到文字框
            RXDeg.Text = value.ToString("F2", CultureInfo.InvariantCulture);

            // 保存數據到 Custom
            Custom[3] = value;

            // Switches the plan to custom before saving.
            PlanSelection.SelectedIndex = 4;

            Save();
        }
    }

    #endregion VRSetting_X角度_Max

    #region VRSetting_X角度_Min

    /// <summary>
    /// Lowers the right-hand X angle by one degree into Custom[3]. Example: "0.00" becomes "-1.00".
    /// </summary>
    private void OnRXDeg_Min(object sender, RoutedEventArgs e)
    {
        CultureInfo customCulture = new CultureInfo("en-US");
        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;
        // Refills Custom from the active preset first.
        for (int i = 0; i < Custom.Count; i++)
        {
            switch (PlanSelection.SelectedIndex)
            {
                // VIVE
                case 0:
                    Custom[i] = VivePlan[i];
                    break;

                // Kurotora
                case 1:
                    Custom[i] = TundraPlan[i];
                    break;

                // Quest
                case 2:
                    Custom[i] = QuestPlan[i];
                    break;

                // UTK
                case 3:
                    Custom[i] = UTKPlan[i];
                    break;
            }
        }
        // A text box holding text that is not a number makes this a no-op apart from the preset
        // copy above.
        if (float.TryParse(RXDeg.Text, out var value))
        {
            // 減少數據
            value -= 1.00f;

            // 回存字符串到文字框
            RXDeg.Text = value.ToString("F2", CultureInfo.InvariantCulture);

            // 保存數據到 Custom
            Custom[3] = value;

            // Switches the plan to custom before saving.
            PlanSelection.SelectedIndex = 4;

            Save();
        }
    }

    #endregion VRSetting_X角度_Min

    #region VRSetting_Y角度_Max

    /// <summary>
    /// Raises the right-hand Y angle by one degree into Custom[4]. Like Z position, Y angle is
    /// negated by Save. Example: text "10.00" becomes "11.00", and Right_y_offset_degrees becomes
    /// -11.
    /// </summary>
    private void OnRYDeg_Max(object sender, RoutedEventArgs e)
    {
        CultureInfo customCulture = new CultureInfo("en-US");
        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;
        // Refills Custom from the active preset first.
        for (int i = 0; i < Custom.Count; i++)
        {
            switch (PlanSelection.SelectedIndex)
            {
                // VIVE
                case 0:
                    Custom[i] = VivePlan[i];
                    break;

                // Kurotora
                case 1:
                    Custom[i] = TundraPlan[i];
                    break;

                // Quest
                case 2:
                    Custom[i] = QuestPlan[i];
                    break;

                // UTK
                case 3:
                    Custom[i] = UTKPlan[i];
                    break;
            }
        }
        // Parses the displayed value; the sign flip for the offset field happens in Save.
        if (float.TryParse(RYDeg.Text, out var value))
        {
            // 增加數據
            value += 1.00f;

            // 回存字符串到文字框
            RYDeg.Text = value.ToString("F2", CultureInfo.InvariantCulture);

            // 保存數據到 Custom
            Custom[4] = value;

            // Switches the plan to custom before saving.
            PlanSelection.SelectedIndex = 4;

            Save();
        }
    }

    #endregion VRSetting_Y角度_Max

    #region VRSetting_Y角度_Min

    /// <summary>
    /// Lowers the right-hand Y angle by one degree into Custom[4]. Example: text "0.00" becomes
    /// "-1.00", and Save stores +1 in Right_y_offset_degrees.
    /// </summary>
    private void OnRYDeg_Min(object sender, RoutedEventArgs e)
    {
        CultureInfo customCulture = new CultureInfo("en-US");
        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;
        // Refills Custom from the active preset first.
        for (int i = 0; i < Custom.Count; i++)
        {
            switch (PlanSelection.SelectedIndex)
            {
                // VIVE
                case 0:
                    Custom[i] = VivePlan[i];
                    break;

                // Kurotora
                case 1:
                    Custom[i] = TundraPlan[i];
                    break;

                // Quest
                case 2:
                    Custom[i] = QuestPlan[i];
                    break;

                // UTK
                case 3:
                    Custom[i] = UTKPlan[i];
                    break;
            }
        }
        // Parses the displayed Y angle.
        if (float.TryParse(RYDeg.Text, out var value))
        {
            // 減少數據
            value -= 1.00f;

            // 回存字符串到文字框
            RYDeg.Text = value.ToString("F2", CultureInfo.InvariantCulture);

            // 保存數據到 Custom
            Custom[4] = value;

            // Switches the plan to custom before saving.
            PlanSelection.SelectedIndex = 4;

            Save();
        }
    }

    #endregion VRSetting_Y角度_Min

    #region VRSetting_Z角度_Max

    /// <summary>
    /// Raises the right-hand Z angle by one degree into Custom[5], the last right-hand slot. Z
    /// angle is not negated by Save.
    /// </summary>
    private void OnRZDeg_Max(object sender, RoutedEventArgs e)
    {
        CultureInfo customCulture = new CultureInfo("en-US");
        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;
        // Refills Custom from the active preset first.
        for (int i = 0; i < Custom.Count; i++)
        {
            switch (PlanSelection.SelectedIndex)
            {
                // VIVE
                case 0:
                    Custom[i] = VivePlan[i];
                    break;

                // Kurotora
                case 1:
                    Custom[i] = TundraPlan[i];
                    break;

                // Quest
                case 2:
                    Custom[i] = QuestPlan[i];
                    break;

                // UTK
                case 3:
                    Custom[i] = UTKPlan[i];
                    break;
            }
        }
        // Example: "-3.00" becomes "-2.00".
        if (float.TryParse(RZDeg.Text, out var value))
        {
            // 增加數據
            value += 1.00f;

            // 回存字符串到文字框
            RZDeg.Text = value.ToString("F2", CultureInfo.InvariantCulture);

            // 保存數據到 Custom
            Custom[5] = value;

            // Switches the plan to custom before saving.
            PlanSelection.SelectedIndex = 4;

            Save();
        }
    }

    #endregion VRSetting_Z角度_Max

    #region VRSetting_Z角度_Min

    /// <summary>
    /// Lowers the right-hand Z angle by one degree into Custom[5]; same steps as the raising
    /// handler.
    /// </summary>
    private void OnRZDeg_Min(object sender, RoutedEventArgs e)
    {
        CultureInfo customCulture = new CultureInfo("en-US");
        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;
        // Refills Custom from the active preset first.
        for (int i = 0; i < Custom.Count; i++)
        {
            switch (PlanSelection.SelectedIndex)
            {
                // VIVE
                case 0:
                    Custom[i] = VivePlan[i];
                    break;

                // Kurotora
                case 1:
                    Custom[i] = TundraPlan[i];
                    break;

                // Quest
                case 2:
                    Custom[i] = QuestPlan[i];
                    break;

                // UTK
                case 3:
                    Custom[i] = UTKPlan[i];
                    break;
            }
        }
        // Parses the displayed Z angle.
        if (float.TryParse(RZDeg.Text, out var value))
        {
            // 減少數據
            value -= 1.00f;

            // 回存字符串到文字框
            RZDeg.Text = value.ToString("F2", CultureInfo.InvariantCulture);

            // 保存數據到 Custom
            Custom[5] = value;

            // Switches the plan to custom before saving.
            PlanSelection.SelectedIndex = 4;

            Save();
        }
    }

    #endregion VRSetting_Z角度_Min

    #region VRSetting_Save

    /// <summary>
    /// Moves all twelve text box values into the offset fields, sends them to the local service,
    /// and records the plan in the config file. For each box, a valid invariant-culture number
    /// updates the field. Otherwise the box is reset from the field, so bad text is replaced by the
    /// last good value. Z position and Y angle are stored negated. Example: RZPos "0.10" gives
    /// Right_z_offset_position = -0.10. If RZPos holds "x", it is reset to "0.10" by negating the
    /// field again.
    /// </summary>
    private void Save()
    {
        // 校准x值
        if (float.TryParse(RXPos.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var outputRightXPosition))
        {
            // Parses with the invariant culture explicitly, so this does not depend on the culture
            // the handlers set.
            Right_x_offset_position = outputRightXPosition;
        }
        else
        {
            RXPos.Text = Right_x_offset_position.ToString("F2", CultureInfo.InvariantCulture);
        }

        // 校准y值
        if (float.TryParse(RYPos.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var outputRightYPosition))
        {
            Right_y_offset_position = outputRightYPosition;
        }
        else
        {
            RYPos.Text = Right_y_offset_position.ToString("F2", CultureInfo.InvariantCulture);
        }

        // 校准z值
        if (float.TryParse(RZPos.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var outputRightZPosition))
        {
            // Z position is kept with the opposite sign of the text box; the reset branch and the
            // config string negate it back.
            Right_z_offset_position = -outputRightZPosition;
        }
        else
        {
            RZPos.Text = (-Right_z_offset_position).ToString("F2", CultureInfo.InvariantCulture);
        }

        // 校准X角度
        if (float.TryParse(RXDeg.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var outputRightXDegrees))
        {
            Right_x_offset_degrees = outputRightXDegrees;
        }
        else
        {
            RXDeg.Text = Right_x_offset_degrees.ToString("F2", CultureInfo.InvariantCulture);
        }

        // 校准Y角度
        if (float.TryParse(RYDeg.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var outputRightYDegrees))
        {
            // Y angle uses the same sign flip as Z position, for both hands.
            Right_y_offset_degrees = -outputRightYDegrees;
        }
        else
        {
            RYDeg.Text = (-Right_y_offset_degrees).ToString("F2", CultureInfo.InvariantCulture);
        }

        // 校准Z角度
        if (float.TryParse(RZDeg.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var outputRightZDegrees))
        {
            Right_z_offset_degrees = outputRightZDegrees;
        }
        else
        {
            RZDeg.Text = Right_z_offset_degrees.ToString("F2", CultureInfo.InvariantCulture);
        }

        // 校准x值
        if (float.TryParse(LXPos.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var outputLeftXPosition))
        {
            Left_x_offset_position = outputLeftXPosition;
        }
        else
        {
            LXPos.Text = Left_x_offset_position.ToString("F2", CultureInfo.InvariantCulture);
        }

        // 校准y值
        if (float.TryParse(LYPos.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var outputLeftYPosition))
        {
            Left_y_offset_position = outputLeftYPosition;
        }
        else
        {
            LYPos.Text = Left_y_offset_position.ToString("F2", CultureInfo.InvariantCulture);
        }

        // 校准z值
        if (float.TryParse(LZPos.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var outputLeftZPosition))
        {
            // Left-hand Z position is negated exactly like the right-hand one.
            Left_z_offset_position = -outputLeftZPosition;
        }
        else
        {
            LZPos.Text = (-Left_z_offset_position).ToString("F2", CultureInfo.InvariantCulture);
        }

        // 校准X角度
        if (float.TryParse(LXDeg.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var outputLeftXDegrees))
        {
            Left_x_offset_degrees = outputLeftXDegrees;
        }
        else
        {
            LXDeg.Text = Left_x_offset_degrees.ToString("F2", CultureInfo.InvariantCulture);
        }

        // 校准Y角度
        if (float.TryParse(LYDeg.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var outputLeftYDegrees))
        {
            // Left-hand Y angle is negated exactly like the right-hand one.
            Left_y_offset_degrees = -outputLeftYDegrees;
        }
        else
        {
            LYDeg.Text = (-Left_y_offset_degrees).ToString("F2", CultureInfo.InvariantCulture);
        }

        // 校准Z角度
        if (float.TryParse(LZDeg.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var outputLeftZDegrees))
        {
            Left_z_offset_degrees = outputLeftZDegrees;
        }
        else
        {
            LZDeg.Text = Left_z_offset_degrees.ToString("F2", CultureInfo.InvariantCulture);
        }
        // The offsets are sent only after every field has been refreshed from the text boxes.
        try
        {
            // The anonymous object takes its JSON property names from the field names, for example
            // "Left_x_offset_degrees". Renaming a field changes the JSON key the local service
            // receives. The fields carry the internal signs, so Z position and Y angle are sent
            // negated.
            var json = JsonConvert.SerializeObject(new
            {
                Request = new { Enabled = true },
                Offsets = new
                {
                    Left_x_offset_degrees,
                    Left_x_offset_position,
                    Left_y_offset_degrees,
                    Left_y_offset_position,
                    Left_z_offset_degrees,
                    Left_z_offset_position,
                    Right_x_offset_degrees,
                    Right_x_offset_position,
                    Right_y_offset_degrees,
                    Right_y_offset_position,
                    Right_z_offset_degrees,
                    Right_z_offset_position
                }
            });
            // The return value of Post is discarded, so the result or failure of the request is
            // not examined here. The URL points to a service on the same machine.
            _ = HttpRequestHelper.Post("http://127.0.0.1:53060/lorritra_settings", json);
        }
        catch (Exception)
        {
            // If serialization or the Post call throws, the method returns before the config file
            // is touched, so the plan choice is not persisted either.
            return;
        }
        // Opens the application's own exe configuration, the one shared by all users, not a
        // per-user file.
        Configuration config =
            ConfigurationManager.OpenExeConfiguration(
                ConfigurationUserLevel.None); // ConfigurationUserLevel.None 配置用戶是不區分用戶還是用戶聯遊，ConfigurationUserLevel.PerUserRoaming 配置用戶是用戶漫遊，ConfigurationUserLevel.PerUserRoamingAndLocal 配置用戶是本地用戶，不漫遊
        // The selected plan index is written on every save. The VRSpaceSelectedIndex,
        // VRSpaceCustomValueStr and VRSpaceCustom keys must already exist in appSettings, because
        // this code sets values on existing entries and never adds them.
        config.AppSettings.Settings["VRSpaceSelectedIndex"].Value = $@"{PlanSelection.SelectedIndex}";

        // Custom values are written only when the custom entry is selected, so choosing a preset
        // keeps the previously saved custom string.
        if (PlanSelection.SelectedIndex == 4)
        {
            // 保存數據到Settings
            var customValueStr =
                Right_x_offset_position.ToString("F2", CultureInfo.InvariantCulture) + @"," +
                Right_y_offset_position.ToString("F2", CultureInfo.InvariantCulture) + @"," +
                (-Right_z_offset_position).ToString("F2", CultureInfo.InvariantCulture) + @"," +
                Right_x_offset_degrees.ToString("F2", CultureInfo.InvariantCulture) + @"," +
                (-Right_y_offset_degrees).ToString("F2", CultureInfo.InvariantCulture) + @"," +
                Right_z_offset_degrees.ToString("F2", CultureInfo.InvariantCulture) + @"," +
                Left_x_offset_position.ToString("F2", CultureInfo.InvariantCulture) + @"," +
                Left_y_offset_position.ToString("F2", CultureInfo.InvariantCulture) + @"," +
                (-Left_z_offset_position).ToString("F2", CultureInfo.InvariantCulture) + @"," +
                Left_x_offset_degrees.ToString("F2", CultureInfo.InvariantCulture) + @"," +
                (-Left_y_offset_degrees).ToString("F2", CultureInfo.InvariantCulture) + @"," +
                Left_z_offset_degrees.ToString("F2", CultureInfo.InvariantCulture) + @",";
            // The string has twelve two-decimal values in the displayed sign, in the same order as
            // the Custom indices used by the handlers, each followed by a comma. It ends with a
            // trailing comma, for example "0.26,0.00,...,-1.00,".
            config.AppSettings.Settings["VRSpaceCustomValueStr"].Value = customValueStr;

            // Sets the VRSpaceCustom flag whenever custom values are written; this method never
            // clears it.
            config.AppSettings.Settings["VRSpaceCustom"].Value = @"true";
        }

        // Writes the configuration back to disk; changes made above are not persisted until this
        // call.
        config.Save();
    }

    /// <summary>
    /// Applies the plan chosen by SelectionIndex, a field separate from the selector's
    /// SelectedIndex. The value passes to SetCurrentProgramme, with Custom used for index 4. Any
    /// other index leaves the current values as they are.
    /// </summary>
    private void VRSetting_InitialData()
    {
        switch (SelectionIndex)
        {
            // VIVE
            case 0:
                SetCurrentProgramme(VivePlan);
                break;

            // Kurotora
            case 1:
                SetCurrentProgramme(TundraPlan);
                break;

            // Quest 2
            case 2:
                SetCurrentProgramme(QuestPlan);
                break;

            // UTK 3
            case 3:
                SetCurrentProgramme(UTKPlan);
                break;

            // 自訂
            case 4:
                SetCurrentProgramme(Custom);
                break;
        }
    }

    #endregion VRSetting_Save

    /// <summary>
    /// Creates the serial-port map, keyed by string, and the firmware-update and channel-setting
    /// sub-windows once for the window. It also subscribes FirmwareUpdateWindow_Loaded to the
    /// window's Loaded event, so it must run before the window loads for that handler to fire.
    /// </summary>
    private void FirmwareSetting_Constructor()
    {
        // 初始化 Glove 接收器收到的 Port
        GlovePort = new Dictionary<string, SerialPort>();

        _FirmwareUpdateSubWindow = new FirmwareUpdateSubWindow();
        _ChannelSettingWindow = new ChannelSettingWindow();
        Loaded += FirmwareUpdateWindow_Loaded;
    }

    /// <summary>
    /// Resets the four device panels to a disconnected state with "-" placeholders, using localized
    /// labels from the resource dictionary. Panels 1 and 3 show a name, pairing number, channel and
    /// signal strength. Panels 2 and 4 show a VR name and serial number. It then separates the two
    /// channel selections, clears the cached target versions and starts the refresh timer if none
    /// is running.
    /// </summary>
    private void FirmwareSetting_Init()
    {
        // 介面初始化
        Text_Name_1.Text = $@"{FindResource(@"FirmwareUpdate_Name")}-";
        Text_SN_1.Text = $@"{FindResource(@"FirmwareUpdate_PairingNumber")}-";
        Text_Channel_1.Text = $@"{FindResource(@"FirmwareUpdate_Channel")}-";
        Text_FirmwareVersion_1.Text = $@"{FindResource(@"FirmwareUpdate_Version")}-";
        Text_Status_1.Text = $@"{FindResource(@"FirmwareUpdate_Disconnected")}";
        // Greys the status text to match the disconnected icon set below.
        Text_Status_1.Foreground = new BrushConverter().ConvertFromString(@"#6F6F6F") as Brush;
        // The disconnected icon is loaded as a pack URI from the application's embedded resources.
        Image_Status_1.Source = new BitmapImage(new Uri(@"pack://application:,,,/Icons/link-icon-disconect-30x30@1x.png"));
        Text_dBm_Value_1.Text = @"-";
        // Hides the left signal-strength icon until a reading is available.
        Image_LeftdBm.Visibility = Visibility.Hidden;

        Text_Name_2.Text = $@"{FindResource(@"FirmwareUpdate_VRName")}-";
        Text_SN_2.Text = $@"{FindResource(@"FirmwareUpdate_SerialNum")}-";
        Text_FirmwareVersion_2.Text = $@"{FindResource(@"FirmwareUpdate_Version")}-";
        Text_Status_2.Text = $@"{FindResource(@"FirmwareUpdate_Disconnected")}";
        Text_Status_2.Foreground = new BrushConverter().ConvertFromString(@"#6F6F6F") as Brush;
        Image_Status_2.Source = new BitmapImage(new Uri(@"pack://application:,,,/Icons/link-icon-disconect-30x30@1x.png"));

        Text_Name_3.Text = $@"{FindResource(@"FirmwareUpdate_Name")}-";
        Text_SN_3.Text = $@"{FindResource(@"FirmwareUpdate_PairingNumber")}-";
        Text_Channel_3.Text = $@"{FindResource(@"FirmwareUpdate_Channel")}-";
        Text_FirmwareVersion_3.Text = $@"{FindResource(@"FirmwareUpdate_Version")}-";
        Text_Status_3.Text = $@"{FindResource(@"FirmwareUpdate_Disconnected")}";
        Text_Status_3.Foreground = new BrushConverter().ConvertFromString(@"#6F6F6F") as Brush;
        Image_Status_3.Source = new BitmapImage(new Uri(@"pack://application:,,,/Icons/link-icon-disconect-30x30@1x.png"));
        Text_dBm_Value_3.Text = @"-";
        // Hides the right signal-strength icon in the same way.
        Image_RightdBm.Visibility = Visibility.Hidden;

        Text_Name_4.Text = $@"{FindResource(@"FirmwareUpdate_VRName")}-";
        Text_SN_4.Text = $@"{FindResource(@"FirmwareUpdate_SerialNum")}-";
        Text_FirmwareVersion_4.Text = $@"{FindResource(@"FirmwareUpdate_Version")}-";
        Text_Status_4.Text = $@"{FindResource(@"FirmwareUpdate_Disconnected")}";
        Text_Status_4.Foreground = new BrushConverter().ConvertFromString(@"#6F6F6F") as Brush;
        Image_Status_4.Source = new BitmapImage(new Uri(@"pack://application:,,,/Icons/link-icon-disconect-30x30@1x.png"));
        // 通道從左手開始選，並且右手要跟左手不一樣，若選了一樣要切換右手
        if (ChannelSelection_Left.SelectedIndex == ChannelSelection_Right.SelectedIndex)
        {
            // Moves the right channel to the slot after the left one without raising its
            // selection-changed event. Example: both at index 2, so the right channel becomes
            // index 3.
            SetRightChannelIndexWithoutTriggeringEvent(ChannelSelection_Left.SelectedIndex + 1);
        }

        // Refreshes the channel items after the right channel may have changed.
        UpdateChannelItemsState();

        // 初始化檢查版本
        targetVersion_Receiver = null;
        // Clearing the target versions means none are cached until they are fetched again.
        targetVersion_Left = null;
        // The right-hand target version is cleared together with the receiver and left-hand ones.
        targetVersion_Right = null;
        // DateTime.MinValue is the earliest representable time, so the last version check counts
        // as never done.
        _lastVersionCheck = DateTime.MinValue;

        // 定時檢查並刷新畫面
        if (_Timer is null)
        {
            // A dueTime of 0 fires OnUpdateDeviceInfo at once, then every 2000 ms on a thread-pool
            // thread, not the UI thread. The null check keeps repeated calls from starting a
            // second timer.
            _Timer = new Timer(OnUpdateDeviceInfo, null, 0, 2000); // 每兩秒更新一次
        }
    }

    /// <summary>
    /// Enables or disables every firmware-update button and the pairing buttons for panels 1 and 3
    /// in one call. Panels 2 and 4 have no pairing button here.
    /// </summary>
    private void UpdateDeviceButtons(bool enabled)
    {
        Btn_Update_1.IsEnabled = enabled;
        Btn_Update_2.IsEnabled = enabled;
        Btn_Update_3.IsEnabled = enabled;
        Btn_Update_4.IsEnabled = enabled;
        Btn_Match_1.IsEnabled = enabled;
        Btn_Match_3.IsEnabled = enabled;
    }
}
