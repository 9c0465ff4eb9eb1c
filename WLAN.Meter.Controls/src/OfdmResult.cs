/*
 * Declares an internal class whose only member is an empty parameterless constructor.
 */
using WLAN.Meter.Common;
using WLAN.Meter.Logging;

namespace WLAN.Meter.Controls
{
    internal class OfdmResult
    {
        public OfdmResult()
        {
            
        }
    }
}
