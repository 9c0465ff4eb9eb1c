/*
 * Property bag for one tester found by a scan. It adds only auto-properties to BasicDeviceInfo.
 */
namespace WT160Manager
{
    public class ScanedDeviceInfo : BasicDeviceInfo
    {
        public string TesterType { get; set; }

        public string TesterName { get; set; }

        public string TesterIP { get; set; }

        public string TesterSN { get; set; }

        public string TesterVersion { get; set; }

        public string ScanningIP { get; set; }
    }
}
