/*
 * Holds the calibration status and its attempt count, each glove's latest raw input and the
 * per-hand controller settings, all behind one lock that every public member takes. DeviceModel
 * readers push raw input in through SetGloveInputData. Callers read it back through
 * GetGloveInputData, which maps the stick through the saved centre and extremes and each analog
 * value through its start–end range. Stick calibration runs in order: CalibrationCenterData fixes
 * the centres from the current input, then StartCalibrationRangeData and StopCalibrationRangeData
 * record and keep the extremes reached. Every settings change, centring, kept range or reset
 * rewrites the JSON at the constructor's path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using VelbeDor.Models;

[assembly: InternalsVisibleTo("VelbeDor.Tests")]

namespace VelbeDor.Services
{
    /// <summary>
    /// Calibration status, both gloves' latest input and their controller settings. Thread-safe.
    /// The per-hand settings (fractions 0..1, on/off switches, stick calibration) are kept in
    /// CalibrationSettings.json beside the assembly, shipped with the defaults.
    /// </summary>
    public class CalibrationManager
    {
        /// <summary>
        /// Stick calibration in raw device units: the rest position and the extremes on each axis.
        /// The defaults assume a stick already centred on 0 that spans -1..1.
        /// </summary>
        private class Stick
        {
            public float CenterX, CenterY, MinX = -1, MaxX = 1, MinY = -1, MaxY = 1;
        }

        /// <summary>One hand's saved values; the initial values are the defaults.</summary>
        private class HandSettings
        {
            /// <summary>
            /// Raw TrackpadValue..TrackpadValueMax maps onto 0..1, and TrackpadValue is also the
            /// trackpad-touch threshold.
            /// </summary>
            public float TrackpadValue = 0.5f, TrackpadValueMax = 1.0f;
            /// <summary>
            /// The trigger's range runs TriggerValueMin..TriggerValue, so the trigger button fires
            /// where the range ends, at 0.5 raw by default.
            /// </summary>
            public float TriggerValueMin = 0.2f, TriggerValue = 0.5f;
            /// <summary>
            /// GrabValue is both the start of the grab range and the grab-touch threshold.
            /// </summary>
            public float GrabValue = 0.5f, GrabValueMax = 1.0f;
            /// <summary>
            /// Radius, in calibrated stick units, below which both axes read 0.
            /// </summary>
            public float DeadZone = 0.15f;
            public bool TrackpadOn = true, ThumbOn = true, TriggerOn = true, GrabOn = true;
            /// <summary>
            /// ResetControllerValue carries this object over when it rebuilds the rest of the
            /// settings.
            /// </summary>
            public Stick Stick = new Stick();
        }

        /// <summary>Input older than this counts as a lost link.</summary>
        private const long LinkTimeoutMs = 1000;

        private readonly object _lock = new object();
        private readonly string _path;
        private readonly Dictionary<HandType, HandSettings> _hands;
        /// <summary>
        /// Latest raw input per hand, indexed by (int)HandType; each slot is null until that hand
        /// has reported.
        /// </summary>
        private readonly GloveInputData[] _raw = new GloveInputData[2];
        private Stick[] _range; // extremes seen while range calibration runs, else null
        /// <summary>
        /// This starts one timeout in the past, so the link reads lost until the first input
        /// arrives: TickCount64 is never negative, so the difference is at least 1000 ms.
        /// </summary>
        private long _lastInput = -LinkTimeoutMs;
        private ECalibrationStatus _status = ECalibrationStatus.NotCalibrated;
        /// <summary>
        /// Status in force before the current attempt; SetCalibrationStatus keeps it.
        /// </summary>
        private ECalibrationStatus _lastStatus = ECalibrationStatus.NotCalibrated;
        /// <summary>
        /// Counts only Ready-to-Calibrated transitions.
        /// </summary>
        private int _count;

        public CalibrationManager() : this(Path.Combine(AppContext.BaseDirectory, "CalibrationSettings.json"))
        {
        }

        internal CalibrationManager(string path)
        {
            _path = path;
            // With no file, both hands start from the defaults, and the file first appears on the
            // first save.
            _hands = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<HandType, HandSettings>>(File.ReadAllText(path))
                : new Dictionary<HandType, HandSettings> { [HandType.Left] = new HandSettings(), [HandType.Right] = new HandSettings() };
        }

        public void SetCalibrationStatus(ECalibrationStatus status)
        {
            lock (_lock)
            {
                // An attempt runs through Cancel and Ready; the settled status before it is kept.
                if (_status == ECalibrationStatus.NotCalibrated || _status == ECalibrationStatus.Calibrated) _lastStatus = _status;
                // Only Ready followed by Calibrated counts. For example, NotCalibrated then
                // Cancel, Ready, Calibrated leaves _lastStatus NotCalibrated, the count up by one
                // and the status Calibrated, whereas Calibrated set straight after Cancel would
                // add nothing.
                if (_status == ECalibrationStatus.Ready && status == ECalibrationStatus.Calibrated) _count++;
                _status = status;
            }
        }

        /// <summary>
        /// Returned as the enum's int value.
        /// </summary>
        public int GetCalibrationStatus() { lock (_lock) return (int)_status; }

        /// <summary>The status in force before the current calibration attempt began.</summary>
        public ECalibrationStatus GetLastCalibrationStatus() { lock (_lock) return _lastStatus; }

        /// <summary>Number of calibrations completed since start.</summary>
        public int GetCalibrationCount() { lock (_lock) return _count; }

        /// <summary>Hands in one glove's raw input (stick in device units, analog values 0..1).</summary>
        public void SetGloveInputData(HandType hand, GloveInputData raw)
        {
            lock (_lock)
            {
                // The caller's object itself is kept, so later GetGloveInputData calls read
                // whatever it holds at that time.
                _raw[(int)hand] = raw;
                // This stamp is what GetGloveInputLinkStatus compares against.
                _lastInput = Environment.TickCount64;
                var r = _range?[(int)hand];
                // Only while range calibration runs: the recorded extremes widen to include this
                // raw sample.
                if (r != null)
                {
                    r.MinX = Math.Min(r.MinX, raw.joyX); r.MaxX = Math.Max(r.MaxX, raw.joyX);
                    r.MinY = Math.Min(r.MinY, raw.joyY); r.MaxY = Math.Max(r.MaxY, raw.joyY);
                }
            }
        }

        /// <summary>The glove's input with the stick calibrated (-1..1, dead zone applied; 0 and not
        /// pressed while the thumb is off), each analog value scaled over its range (start 0, end 1;
        /// 0 while off) and the trackpad/trigger/grab states decided by their switch and threshold.</summary>
        public GloveInputData GetGloveInputData(HandType hand)
        {
            lock (_lock)
            {
                var raw = _raw[(int)hand];
                // A hand that has never reported yields all zeros and false.
                if (raw == null) return new GloveInputData();
                var s = _hands[hand];
                // A thumb switched off forces the stick and stick button to 0 and false, while the
                // A, B and menu buttons pass through under no switch.
                var d = new GloveInputData
                {
                    joyX = s.ThumbOn ? Scale(raw.joyX, s.Stick.CenterX, s.Stick.MinX, s.Stick.MaxX) : 0,
                    joyY = s.ThumbOn ? Scale(raw.joyY, s.Stick.CenterY, s.Stick.MinY, s.Stick.MaxY) : 0,
                    joyButton = s.ThumbOn && raw.joyButton, aButton = raw.aButton, bButton = raw.bButton, menu = raw.menu,
                    trackpad = s.TrackpadOn ? Range(raw.trackpad, s.TrackpadValue, s.TrackpadValueMax) : 0,
                    trigger = s.TriggerOn ? Range(raw.trigger, s.TriggerValueMin, s.TriggerValue) : 0,
                    grab = s.GrabOn ? Range(raw.grab, s.GrabValue, s.GrabValueMax) : 0,
                    trackpad_touch = s.TrackpadOn && raw.trackpad >= s.TrackpadValue,
                    trgButton = s.TriggerOn && raw.trigger >= s.TriggerValue,
                    grabTouch = s.GrabOn && raw.grab >= s.GrabValue
                };
                // The dead zone is radial and is applied after scaling. With the default 0.15,
                // joyX 0.1 and joyY 0.1 give 0.02, below 0.0225, so both become 0.
                if (d.joyX * d.joyX + d.joyY * d.joyY < s.DeadZone * s.DeadZone) d.joyX = d.joyY = 0;
                return d;
            }
        }

        private static float Scale(float v, float center, float min, float max)
        {
            // Each side of the centre scales by its own span. With centre 0.1, min -0.9 and max
            // 1.0, a raw 0.55 gives 0.45/0.9 = 0.5, and a raw -0.4 gives -0.5/1.0 = -0.5.
            float span = v >= center ? max - center : center - min;
            // A span of zero or less yields 0 instead of dividing.
            return span > 0 ? Math.Clamp((v - center) / span, -1f, 1f) : 0;
        }

        private static float Range(float v, float start, float end)
        {
            // With the default trigger range 0.2..0.5, a raw 0.35 gives 0.15/0.3 = 0.5. Values
            // outside the range clamp to 0 or 1, and an end at or below its start gives 0.
            return end > start ? Math.Clamp((v - start) / (end - start), 0f, 1f) : 0;
        }

        /// <summary>True while glove input has arrived within the last second.</summary>
        public bool GetGloveInputLinkStatus() { lock (_lock) return Environment.TickCount64 - _lastInput < LinkTimeoutMs; }

        /// <summary>Takes both sticks' current raw positions as their centres.</summary>
        public void CalibrationCenterData()
        {
            lock (_lock)
            {
                foreach (var hand in new[] { HandType.Left, HandType.Right })
                {
                    var raw = _raw[(int)hand];
                    // A hand with no input keeps its old centre, and the file is saved either way.
                    if (raw == null) continue;
                    _hands[hand].Stick.CenterX = raw.joyX;
                    _hands[hand].Stick.CenterY = raw.joyY;
                }
                Save();
            }
        }

        /// <summary>Starts recording the sticks' extremes.</summary>
        public void StartCalibrationRangeData()
        {
            lock (_lock)
            {
                // Each hand starts recording with both extremes at its current centre, so Stop
                // keeps only the sides the stick actually moved past.
                _range = new Stick[2];
                foreach (var hand in new[] { HandType.Left, HandType.Right })
                {
                    var c = _hands[hand].Stick;
                    _range[(int)hand] = new Stick { MinX = c.CenterX, MaxX = c.CenterX, MinY = c.CenterY, MaxY = c.CenterY };
                }
            }
        }

        /// <summary>Stops recording and keeps each extreme that reached past the centre.</summary>
        public void StopCalibrationRangeData()
        {
            lock (_lock)
            {
                // Without a prior Start, nothing is kept or saved.
                if (_range == null) return;
                foreach (var hand in new[] { HandType.Left, HandType.Right })
                {
                    Stick r = _range[(int)hand], s = _hands[hand].Stick;
                    // For example, with a centre of 0.05 and the stick pushed only left to -0.8,
                    // MinX becomes -0.8 while MaxX keeps its earlier value, because the recorded
                    // maximum still equals the centre.
                    if (r.MinX < s.CenterX) s.MinX = r.MinX;
                    if (r.MaxX > s.CenterX) s.MaxX = r.MaxX;
                    if (r.MinY < s.CenterY) s.MinY = r.MinY;
                    if (r.MaxY > s.CenterY) s.MaxY = r.MaxY;
                }
                // Recording ends here, so later input no longer widens the extremes.
                _range = null;
                Save();
            }
        }

        /// <summary>Restores the default ranges, dead zones and switches of both hands (stick calibration stays).</summary>
        public void ResetControllerValue()
        {
            lock (_lock)
            {
                foreach (var hand in new[] { HandType.Left, HandType.Right })
                    _hands[hand] = new HandSettings { Stick = _hands[hand].Stick };
                Save();
            }
        }

        /// <summary>
        /// Each getter reads one hand's setting under the lock.
        /// </summary>
        public float GetTrackpadValue(HandType hand) => Get(hand, s => s.TrackpadValue);
        public float GetTrackpadValueMax(HandType hand) => Get(hand, s => s.TrackpadValueMax);
        public float GetTriggerValueMin(HandType hand) => Get(hand, s => s.TriggerValueMin);
        public float GetTriggerValue(HandType hand) => Get(hand, s => s.TriggerValue);
        public float GetGrabValue(HandType hand) => Get(hand, s => s.GrabValue);
        public float GetGrabValueMax(HandType hand) => Get(hand, s => s.GrabValueMax);
        public float GetDeadZone(HandType hand) => Get(hand, s => s.DeadZone);
        public bool GetTrackpadOn(HandType hand) => Get(hand, s => s.TrackpadOn);
        public bool GetThumOn(HandType hand) => Get(hand, s => s.ThumbOn);
        public bool GetTriggerOn(HandType hand) => Get(hand, s => s.TriggerOn);
        public bool GetGrabOn(HandType hand) => Get(hand, s => s.GrabOn);

        /// <summary>
        /// Each setter changes one hand's setting and saves the whole file at once. No range check
        /// is made, so an end set at or below its start makes GetGloveInputData report 0 for that
        /// value.
        /// </summary>
        public void SetTrackpadValue(HandType hand, float value) => Set(hand, s => s.TrackpadValue = value);
        public void SetTrackpadValueMax(HandType hand, float value) => Set(hand, s => s.TrackpadValueMax = value);
        public void SetTriggerValueMin(HandType hand, float value) => Set(hand, s => s.TriggerValueMin = value);
        public void SetTriggerValue(HandType hand, float value) => Set(hand, s => s.TriggerValue = value);
        public void SetGrabValue(HandType hand, float value) => Set(hand, s => s.GrabValue = value);
        public void SetGrabValueMax(HandType hand, float value) => Set(hand, s => s.GrabValueMax = value);
        public void SetDeadZone(HandType hand, float value) => Set(hand, s => s.DeadZone = value);
        public void SetTrackpadOn(HandType hand, bool on) => Set(hand, s => s.TrackpadOn = on);
        public void SetThumbOn(HandType hand, bool on) => Set(hand, s => s.ThumbOn = on);
        public void SetTriggerOn(HandType hand, bool on) => Set(hand, s => s.TriggerOn = on);
        public void SetGrabOn(HandType hand, bool on) => Set(hand, s => s.GrabOn = on);

        private T Get<T>(HandType hand, Func<HandSettings, T> get)
        {
            lock (_lock) return get(_hands[hand]);
        }

        private void Set(HandType hand, Action<HandSettings> set)
        {
            lock (_lock)
            {
                set(_hands[hand]);
                Save();
            }
        }

        /// <summary>
        /// Every caller holds _lock, so two writes never interleave and the file always reflects
        /// one consistent state of both hands.
        /// </summary>
        private void Save() => File.WriteAllText(_path, JsonConvert.SerializeObject(_hands, Formatting.Indented));
    }
}
