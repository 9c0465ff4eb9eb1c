/*
 * Selects which file name and enable flag LogProcess uses for an entry.
 */
namespace WLAN.Meter.Logging
{
    public enum LoggingType
    {
        Error,
        Exception,
        Warning,
        Tip,
        Record
    }
}
