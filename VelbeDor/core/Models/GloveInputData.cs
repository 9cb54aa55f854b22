namespace VelbeDor.Models
{
    /// <summary>One glove's controller input: stick -1..1, buttons, and the analog trackpad/trigger/grab 0..1.</summary>
    public class GloveInputData
    {
        public float joyX, joyY;
        public bool joyButton, aButton, bButton, menu, trgButton, grabTouch, trackpad_touch;
        public float trackpad, trigger, grab;
    }
}
