/*
 * Numbers each instance from a static counter starting at 1 and uses that number as its hash code;
 * ToString returns the item's text.
 */
namespace WLAN.Meter.Common
{
  public class WaveFileInfo: ItemWithChangegAbleText
    {
        private static int TotalCount = 0;
        private int m_index;

        public WaveFileInfo()
        {
            TotalCount++;
            m_index = TotalCount;

        }

        public override int GetHashCode()
        {
            return m_index;
        }

        public override string ToString()
        {
            return m_Text;
        }
    
    }
}
