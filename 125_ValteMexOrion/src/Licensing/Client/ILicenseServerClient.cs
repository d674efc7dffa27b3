using System;
using ValteMex.Orion.Licensing.Contract;

namespace ValteMex.Orion.Licensing.Client
{
    /// <summary>
    /// A license server client: the server's operations on a channel that the caller disposes.
    /// </summary>
    public interface ILicenseServerClient : ILicenseServer, IDisposable
    {
    }
}
