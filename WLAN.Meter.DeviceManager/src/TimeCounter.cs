/*
 * Holds begin and end timestamps for the copy, capture, analyse and display stages, and derives
 * each stage's duration as end minus begin. TotalTime runs from BeginCapture to CompleteCopy. A
 * timestamp that was never set is DateTime.MinValue, so a span that uses it measures from year 1.
 */
using System;

namespace WLAN.Meter.DeviceManager
{
    public class TimeCounter
    {
        public DateTime BeginCopy { get; set; }
        public DateTime CompleteCopy { get; set; }

        public DateTime BeginCapture { get; set; }
        public DateTime CompleteCapture { get; set; }

        public DateTime BeginAnalyse { get; set; }
        public DateTime CompleteAnalyse { get; set; }

        public DateTime BeginDisplay { get; set; }
        public DateTime CompleteDisplay { get; set; }

        public TimeSpan CopyTime
        {
            get { return CompleteCopy.Subtract(BeginCopy); }
        }

        public TimeSpan CaptureTime
        {
            get { return CompleteCapture.Subtract(BeginCapture); }
        }

        public TimeSpan AnalyseTime
        {
            get { return CompleteAnalyse.Subtract(BeginAnalyse); }
        }

        public TimeSpan DisplayTime
        {
            get { return CompleteDisplay.Subtract(BeginDisplay); }
        }

        public TimeSpan TotalTime
        {
            get { return CompleteCopy.Subtract(BeginCapture); }
        }
    }
}
