using System.Collections.Generic;

namespace WLAN.Meter.LocalResource
{
    /// <summary>
    /// The languages the program's texts are written in.
    /// </summary>
    public static class CultureManager
    {
        /// <summary>
        /// Culture names, as SoftStyle writes the chosen one to the culture file and the program
        /// reads it back at start. The resources hold one neutral-culture set, written in English,
        /// so the list holds "en" alone.
        /// </summary>
        public static readonly List<string> SupportedCultureList = new List<string>() { "en" };
    }
}
