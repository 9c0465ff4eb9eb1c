namespace WLAN.Meter.Controls
{
    /// <summary>
    /// where the measured power lies against the auto-range limits
    /// </summary>
    public enum OutOfRangeType
    {
        Normal,
        LowLimit,
        UpLimit
    }

    /// <summary>
    /// the segments of a PN item: the gaps and the data
    /// </summary>
    public enum PNUnitType
    {
        PNHeaderGap,
        PNIFGap,
        PNPGap,
        PNData
    }

    /// <summary>
    /// the type a TextBoxWithUnitUserControl text must parse as
    /// </summary>
    public enum TextDataType
    {
        AnyType,
        Int32,
        Float,
        Double,
        Decimal
    }

    /// <summary>
    /// the sections of a saved power ramp, in file order
    /// </summary>
    public enum RampReadOrder
    {
        Filter,
        Peak,
        Marker1,
        Marker2
    }

    /// <summary>
    /// the job given to the connection worker
    /// </summary>
    public enum ConnectionOperating
    {
        Connect,
        SlaveConnect,
        Disconnect,
        CancelConnect
    }
}
