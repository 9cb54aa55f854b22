/*
 * xUnit tests of CalibrationManager, each run against its own settings file in the temp folder. A
 * test builds a manager with New, changes statuses, settings or calibration, feeds raw
 * GloveInputData through SetGloveInputData and checks what GetGloveInputData returns. A second
 * manager on the same file shows what the first one saved.
 */
using System;
using System.IO;
using System.Threading;
using VelbeDor.Models;
using VelbeDor.Services;
using Xunit;

namespace VelbeDor.Tests
{
    public class CalibrationManagerTests : IDisposable
    {
        /// <summary>
        /// A GUID name keeps tests from reading each other's settings; xUnit makes one instance per
        /// test, and Dispose deletes its file.
        /// </summary>
        private readonly string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

        public void Dispose() => File.Delete(_path);

        private CalibrationManager New() => new CalibrationManager(_path);

        [Fact]
        public void StatusKeepsTheOneBeforeTheAttemptAndCountsCompletions()
        {
            var cm = New();
            cm.SetCalibrationStatus(ECalibrationStatus.Cancel);
            cm.SetCalibrationStatus(ECalibrationStatus.Cancel);
            cm.SetCalibrationStatus(ECalibrationStatus.Ready);
            Assert.Equal(ECalibrationStatus.NotCalibrated, cm.GetLastCalibrationStatus());
            cm.SetCalibrationStatus(ECalibrationStatus.Calibrated);
            Assert.Equal(3, cm.GetCalibrationStatus());
            Assert.Equal(1, cm.GetCalibrationCount());

            // A re-calibration left early: the wizard restores the last status, which counts nothing.
            cm.SetCalibrationStatus(ECalibrationStatus.Cancel);
            cm.SetCalibrationStatus(ECalibrationStatus.Cancel);
            Assert.Equal(ECalibrationStatus.Calibrated, cm.GetLastCalibrationStatus());
            cm.SetCalibrationStatus(cm.GetLastCalibrationStatus());
            Assert.Equal(1, cm.GetCalibrationCount());
        }

        [Fact]
        public void SettingsPersistPerHandAndResetRestoresDefaults()
        {
            var cm = New();
            cm.SetTriggerValue(HandType.Right, 0.8f);
            cm.SetGrabOn(HandType.Left, false);
            // A second manager reads the saved right trigger; the left hand, never set, keeps the
            // default 0.5.
            var again = New();
            Assert.Equal(0.8f, again.GetTriggerValue(HandType.Right));
            Assert.Equal(0.5f, again.GetTriggerValue(HandType.Left));
            Assert.False(again.GetGrabOn(HandType.Left));

            // Reset saves the defaults, so a third manager reads them back and the left grab
            // switch is on again.
            again.ResetControllerValue();
            var reset = New();
            var r = HandType.Right;
            Assert.Equal(new[] { 0.5f, 1.0f, 0.2f, 0.5f, 0.5f, 1.0f, 0.15f }, new[]
            {
                reset.GetTrackpadValue(r), reset.GetTrackpadValueMax(r), reset.GetTriggerValueMin(r), reset.GetTriggerValue(r),
                reset.GetGrabValue(r), reset.GetGrabValueMax(r), reset.GetDeadZone(r)
            });
            Assert.True(reset.GetGrabOn(HandType.Left));
        }

        [Fact]
        public void StickMapsThroughCentreRangeAndDeadZone()
        {
            var cm = New();
            var l = HandType.Left;
            cm.SetGloveInputData(l, new GloveInputData { joyX = 2000, joyY = 2000 });
            cm.CalibrationCenterData();
            cm.StartCalibrationRangeData();
            // These readings set the range to x 1000..4000 and y 0..3000 around the 2000 centre.
            cm.SetGloveInputData(l, new GloveInputData { joyX = 1000, joyY = 3000 });
            cm.SetGloveInputData(l, new GloveInputData { joyX = 4000, joyY = 0 });
            cm.StopCalibrationRangeData();

            cm.SetGloveInputData(l, new GloveInputData { joyX = 3000, joyY = 1500 });
            // Each axis divides the offset from centre by the distance to the range end on that
            // side: x (3000-2000)/(4000-2000) = 0.5, y (1500-2000)/(2000-0) = -0.25.
            var d = cm.GetGloveInputData(l);
            Assert.Equal(new[] { 0.5f, -0.25f }, new[] { d.joyX, d.joyY });

            // 0.05, 0.1: inside the 0.15 dead zone.
            cm.SetGloveInputData(l, new GloveInputData { joyX = 2100, joyY = 2100 });
            d = cm.GetGloveInputData(l);
            Assert.Equal(new[] { 0f, 0f }, new[] { d.joyX, d.joyY });

            var again = New();
            // 5000 lies past every reading, and the mapped x is held at 1.
            again.SetGloveInputData(l, new GloveInputData { joyX = 5000, joyY = 2000 });
            Assert.Equal(1f, again.GetGloveInputData(l).joyX);
        }

        [Fact]
        public void TouchAndPressFollowSwitchAndThreshold()
        {
            var cm = New();
            var r = HandType.Right;
            // With the default 0.5 thresholds, trackpad 0.6 touches while trigger and grab at 0.4
            // stay under.
            cm.SetGloveInputData(r, new GloveInputData { trackpad = 0.6f, trigger = 0.4f, grab = 0.4f });
            var d = cm.GetGloveInputData(r);
            Assert.True(d.trackpad_touch);
            Assert.False(d.trgButton);
            Assert.False(d.grabTouch);

            cm.SetTriggerValue(r, 0.4f);
            cm.SetTrackpadOn(r, false);
            // No new reading is given, so this get applies the changed threshold and switch to the
            // stored one: trigger 0.4 now reaches 0.4.
            d = cm.GetGloveInputData(r);
            Assert.True(d.trgButton);
            Assert.False(d.trackpad_touch);
        }

        [Fact]
        public void AnalogValuesScaleOverTheirRangeAndAreZeroWhileOff()
        {
            var cm = New();
            var r = HandType.Right;
            cm.SetTriggerValueMin(r, 0.25f);
            cm.SetTriggerValue(r, 0.75f);
            // Trigger scales over 0.25..0.75, (0.5-0.25)/0.5 = 0.5; trackpad over its 0.5
            // threshold to 1.0, (0.75-0.5)/0.5 = 0.5; grab 0.25 is under its 0.5 threshold, so 0.
            cm.SetGloveInputData(r, new GloveInputData { trigger = 0.5f, trackpad = 0.75f, grab = 0.25f });
            var d = cm.GetGloveInputData(r);
            Assert.Equal(new[] { 0.5f, 0.5f, 0f }, new[] { d.trigger, d.trackpad, d.grab });

            cm.SetGloveInputData(r, new GloveInputData { trigger = 1f, trackpad = 0.75f, grab = 0.75f });
            cm.SetTrackpadOn(r, false);
            d = cm.GetGloveInputData(r);
            // Trigger 1 lies past 0.75 and is held at 1; grab (0.75-0.5)/0.5 = 0.5; trackpad is 0
            // while switched off.
            Assert.Equal(new[] { 1f, 0f, 0.5f }, new[] { d.trigger, d.trackpad, d.grab });
        }

        [Fact]
        public void LinkIsUpOnlyWhileInputIsRecent()
        {
            var cm = New();
            Assert.False(cm.GetGloveInputLinkStatus());
            cm.SetGloveInputData(HandType.Left, new GloveInputData());
            Assert.True(cm.GetGloveInputLinkStatus());
            // After 1.1 s with no input the link reads as down.
            Thread.Sleep(1100);
            Assert.False(cm.GetGloveInputLinkStatus());
        }
    }
}
