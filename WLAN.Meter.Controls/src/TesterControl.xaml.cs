/*
 * Holds data only: constant limits for the reference level (-30 to 50, default 30), counts,
 * intervals and tolerances, plus mutable progress values and outcome flags. No method here checks
 * or changes them, so the code that reads them sets all the rules. The bool fields start false,
 * the counters start at zero and BeyondRange starts as OutOfRangeType.Normal.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using System.Windows.Media.Animation;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.Common;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Controls
{
    public class AutoRangeParameters
    {
        public const int MaxOutOfRangeTime = 5;
        public const int MaxTestTimes = 10;
        public const double MinReference = -30.0;
        public const double DefaultReference = 30.0;
        public const double MaxReference = 50.0;

        public const double IntervalLowRefrence = 9.0;
        public const double IntervalBetweenRefrenceAndPeakPower = 5.0;

        public const double MinTolerance = 4;
        public const double MaxTolerance = 6;

        public double BackupReferenceLevel
        {
            get;
            set;
        }

        /// <summary>
        /// These are plain auto-properties with no range check, so nothing here keeps
        /// CurrentReference between MinReference and MaxReference.
        /// </summary>
        public double CurrentReference
        {
            get;
            set;
        }

        public double CurrentPeakPower
        {
            get;
            set;
        }

        public int CurrentTimes
        {
            get;
            set;
        }

        public int OutOfRangeTimes
        {
            get;
            set;
        }

        /// <summary>
        /// Public fields, not properties, so setting them raises no notification.
        /// </summary>
        public bool ExternalStop;
        public bool Complete;
        public bool Success;
        public bool TriggerFailed;
        public OutOfRangeType BeyondRange = OutOfRangeType.Normal;
    }
}
