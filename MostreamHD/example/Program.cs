/*
 * Drives DataInfoPanel without a running scene: it builds the object tree, sets the language and
 * finger angles from the arguments, runs a frame, clicks the Data and Hand buttons and prints the
 * calibration status, active view and button colours after each step, along with the data table.
 * With --calibrate it plays the calibration wizard's status calls on the shared CalibrationManager
 * between two Data clicks.
 */
using System;
using System.Globalization;
using System.Linq;
using MostreamHD;
using UnityEngine;
using UnityEngine.UI;
using VelbeDor.Services;
using VelbeDor.Setting;

// Does the engine's part for DataInfoPanel and prints what the panel shows.
// Arguments: [--lang 0|1|2] [--calibrate] [L.<field>=<degrees>] [R.<field>=<degrees>] ...
// where <field> is a HandController field, e.g. L.conthumb3=-3.7 R.conthumb11=80.
var scene = new Scene();
var calibrate = false;
for (var i = 0; i < args.Length; i++)
{
    // The next argument becomes the language, kept as a string that GloveShowLink.IsEng reads as a
    // number.
    if (args[i] == "--lang") OSCManager.LanguageIndex = args[++i];
    else if (args[i] == "--calibrate") calibrate = true;
    else
    {
        var kv = args[i].Split('=');
        // Any prefix other than R. sets the left hand.
        var hand = kv[0].StartsWith("R.") ? scene.Right : scene.Left;
        // Substring(2) drops the side prefix, and invariant parsing keeps a dot as the decimal
        // point, so L.conthumb3=-3.7 sets -3.7.
        typeof(HandController).GetField(kv[0].Substring(2)).SetValue(hand, float.Parse(kv[1], CultureInfo.InvariantCulture));
    }
}

scene.RunFrames(1);
Show("opened");
scene.BtnDataPage.onClick.Invoke();
Show("Data clicked");
if (calibrate)
{
    // The calls the calibration wizard makes.
    var cm = SingleTon<CalibrationManager>.Instance;
    // From NotCalibrated, these three calls leave the status Calibrated, the last status
    // NotCalibrated and the calibration count at 1.
    cm.SetCalibrationStatus(ECalibrationStatus.Cancel);
    cm.SetCalibrationStatus(ECalibrationStatus.Ready);
    cm.SetCalibrationStatus(ECalibrationStatus.Calibrated);
    // The Data button is clicked again now that the status reads Calibrated.
    scene.BtnDataPage.onClick.Invoke();
    Show("calibrated, Data clicked");
}
scene.RunFrames(1);

Console.WriteLine($"Buttons: {Label(scene.BtnCapturePage)} / {Label(scene.BtnDataPage)}");
var equip = scene.DataInfoPage.transform.Find("EquipBar");
Console.WriteLine($"Hands: {equip.GetChild(1).GetComponent<Text>().text} / {equip.GetChild(3).GetComponent<Text>().text}");
Console.WriteLine("Header: " + string.Join(", ", scene.DataInfoPage.transform.Find("HeaderBar").GetComponentsInChildren<Text>(true).Select(t => t.text)));
foreach (var row in Scene.Rows)
{
    // Each row has twelve cells: sliders print value/max, and labels print their text.
    var cells = Enumerable.Range(0, 12).Select(c =>
    {
        var cell = scene.Cell(row, c);
        var s = cell.GetComponent<Slider>();
        return s != null ? $"{s.value.ToString(CultureInfo.InvariantCulture)}/{s.maxValue}" : cell.GetComponent<Text>().text;
    });
    Console.WriteLine($"{row}: {string.Join(" | ", cells)}");
}

scene.BtnCapturePage.onClick.Invoke();
Show("Hand clicked");

// The status prints as the enum's int value, and the view reads data while DataInfoPage is active.
void Show(string step) =>
    Console.WriteLine($"[{step}] status {SingleTon<CalibrationManager>.Instance.GetCalibrationStatus()}, " +
        $"view {(scene.DataInfoPage.activeSelf ? "data" : "capture")}, " +
        $"Hand button {scene.BtnCapturePage.colors.normalColor}, Data button {scene.BtnDataPage.colors.normalColor}");

// This is the first Text under the button, which is the Text child that AddButton gives it.
string Label(Button b) => b.GetComponentInChildren<Text>().text;
