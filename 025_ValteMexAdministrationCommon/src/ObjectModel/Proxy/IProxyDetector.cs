namespace ValteMex.Administration.Common.ObjectModel.Proxy
{
    public interface IProxyDetector
    {
        /// <summary>
        /// Determines if access to the Internet is blocked by a proxy server.
        /// </summary>
        bool IsBlockedByProxy();
    }
}
