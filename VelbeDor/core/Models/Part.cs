namespace VelbeDor.Models
{
    /// <summary>Slot of a receiver in the device list.</summary>
    public enum Part
    {
        LeftArm = 0,
        RightArm = 1
    }
}
