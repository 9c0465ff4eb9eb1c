/*
 * Version-specific device class that adds nothing of its own and takes all behaviour from
 * DynamicVerCommon for its owner.
 */
using WLAN.Meter.DLLWrapper;
using WLAN.Meter.UnManagment;
using static WLAN.Meter.UnManagment.StructuresDefinition;
using WLAN.Meter.LocalResource;
using WLAN.Meter.Logging;
using WLAN.Meter.Common;




namespace WLAN.Meter.DeviceManager
{
    public class DynamicVer1dot2: DynamicVerCommon
    {
        internal DynamicVer1dot2(TestDevice owner)
            : base(owner)
        { 

        }
    }
}
