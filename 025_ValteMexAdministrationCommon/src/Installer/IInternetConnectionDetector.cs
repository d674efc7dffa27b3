using System.Net;

namespace ValteMex.Administration.Common.Installer
{
    /// <summary>
    /// Internet connection detector
    /// </summary>
    public interface IInternetConnectionDetector
    {
        /// <param name="customProxy">If null, system proxy is used.</param>
        bool HasInternetConnection(IWebProxy customProxy = null);
    }
}
