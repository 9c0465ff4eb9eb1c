/*
 * Event arguments for one scan outcome: a validity flag, result text and scanned IP.
 */
using System;

namespace WT160Manager
{
    public class ScanningResult : EventArgs
    {
        public bool Valid { get; set; }
        public string ResultString { get; set; }
        public string ScanningIP { get; set; }
    }
}
