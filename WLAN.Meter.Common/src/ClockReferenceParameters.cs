/*
 * Stores the clock reference choice as an auto flag plus one internal/external flag. InternalClock
 * and ExternalClock read and write the same bool, so they are always opposites. It raises no
 * change notifications, and CopyFrom returns false on null.
 */
namespace WLAN.Meter.Common
{
    public class ClockReferenceParameters
    {
        private bool m_isInternal = true;
        private bool m_isAuto = false;

        public bool Auto
        {
            get{return m_isAuto;}
            set { m_isAuto = value; }
        
        }

        public bool InternalClock
        {
            get { return m_isInternal; }
            set { m_isInternal = value; }
        }

        /// <summary>
        /// Setting ExternalClock to true stores m_isInternal = false. Reading InternalClock
        /// afterwards gives false.
        /// </summary>
        public bool ExternalClock
        {
            get { return !m_isInternal; }
            set { m_isInternal = !value; }
        }

        public bool CopyFrom(ClockReferenceParameters desParam)
        {
            if (desParam != null)
            {
                this.Auto = desParam.Auto;
                this.InternalClock = desParam.InternalClock;
                // Because ExternalClock is the negation of the same source flag, this assignment
                // writes the value the previous line already stored.
                this.ExternalClock = desParam.ExternalClock;
                return true;
            }
            return false;
        }
    }
}
