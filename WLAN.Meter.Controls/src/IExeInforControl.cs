namespace WLAN.Meter.Controls
{
    /// <summary>
    /// control that shows the program's version and company name
    /// </summary>
    public interface IExeInforControl
    {
        /// <summary>
        /// Sets the version.
        /// </summary>
        void SetVersion(string version);

        /// <summary>
        /// Sets the name of the company.
        /// </summary>
        void SetCompanyName(string companyName);
    }
}
