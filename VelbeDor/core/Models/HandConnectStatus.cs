namespace VelbeDor.Models
{
    /// <summary>How a receiver's glove is linked, as the receiver reports it. Callers compare by order:
    /// at least Usb means connected, at least Unknown means the glove's data is relayed.</summary>
    public enum HandConnectStatus
    {
        Disconnected = 0,
        Usb = 1,
        Unknown = 2,
        Wireless = 3
    }
}
