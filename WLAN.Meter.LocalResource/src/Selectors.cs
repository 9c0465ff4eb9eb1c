namespace WLAN.Meter.LocalResource
{
    /// <summary>
    /// Looks up the program's texts by a name built at run time, e.g. an enum member name plus
    /// Resource1.EnumResourceEndsText.
    /// </summary>
    public static class Selectors
    {
        /// <summary>
        /// The text of that name in Resource1's resources, for Resource1.Culture or, when that is
        /// not set, the current UI culture, as Resource1's own properties read it. Callers show
        /// the result at once, so it is never null: a name the resources do not hold gives the
        /// name itself.
        /// </summary>
        public static string GetResourceStringByName(string name)
        {
            string text = Resource1.ResourceManager.GetString(name, Resource1.Culture);
            if (text == null)
            {
                text = name;
            }

            return text;
        }
    }
}
