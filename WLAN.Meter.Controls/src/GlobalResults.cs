/*
 * Shows the board's global result strings one at a time, changing to the next every 1.5 seconds.
 * The timer starts on load if a board is already set, or when a different non-null board is
 * assigned. Unloading stops it. Each tick steps a shared counter and picks the entry at that
 * counter modulo the current list length, so entries added or removed are picked up on the next
 * tick.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;



namespace WLAN.Meter.Controls
{
    public class GlobalResults : TextBlock
    {
        private DispatcherTimer m_statusTimer = new DispatcherTimer();
        private DiagramMainBoard m_mainBorad;
        private bool m_loaded;
        /// <summary>
        /// Starts at -1 so the first tick moves to 0 and shows the first entry.
        /// </summary>
        private int m_currentTimes = -1;

        public GlobalResults()
        {
            Loaded += GlobalResults_Loaded;
            Unloaded += GlobalResults_Unloaded;  
        }
        private void InitTimer()
        {
            m_statusTimer.Interval = TimeSpan.FromSeconds(1.5);
            // Removing the handler before adding it keeps exactly one handler attached, however
            // often this runs.
            m_statusTimer.Tick -= StatusTimer_Tick;
            m_statusTimer.Tick += StatusTimer_Tick;
        
        }
        private void StatusTimer_Tick(object sender, EventArgs e)
        {
            // Wraps to 0 instead of overflowing. With 3 results the ticks show entries 0, 1, 2, 0,
            // and so on.
            if (m_currentTimes == Int32.MaxValue)
                m_currentTimes = 0;
            else
               m_currentTimes++;


            // Ticks that arrive while unloaded still advance the counter, but they leave the text
            // unchanged.
            if (m_loaded && null != m_mainBorad)
            {
                if (m_mainBorad.GlobalResults.Count > 0)
                    this.Text = m_mainBorad.GlobalResults[m_currentTimes % m_mainBorad.GlobalResults.Count];
                else
                    this.Text = string.Empty;
            }

        }
        private void GlobalResults_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!m_loaded)
            {
                InitTimer(); m_loaded = true;
                if (null != m_mainBorad)
                    m_statusTimer.Start();
            }
        }
        private void GlobalResults_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (m_loaded)
            {
                m_statusTimer.Stop(); m_loaded = false;
            }
        }


        public DiagramMainBoard Board
        {
            get 
            {
                return m_mainBorad;
            }
            set
            {
                // Null and the same board are ignored. A new board restarts the timer, so its
                // first entry appears one full interval later.
                if (null != value && m_mainBorad != value)
                {
                    m_statusTimer.Stop();
                    m_mainBorad = value;
                    m_statusTimer.Start();
                }

            }
        }
    
    }
}
