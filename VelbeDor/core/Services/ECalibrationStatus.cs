namespace VelbeDor.Services
{
    public enum ECalibrationStatus
    {
        NotCalibrated = 0,
        Cancel = 1,
        Ready = 2,
        Calibrated = 3
    }
}
