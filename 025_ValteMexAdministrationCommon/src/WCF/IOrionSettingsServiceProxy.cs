using System;

namespace ValteMex.Administration.Common.WCF
{
    /// <summary>
    /// Client channel to IOrionSettingsService; dispose it to close the connection.
    /// </summary>
    public interface IOrionSettingsServiceProxy : IOrionSettingsService, IDisposable
    {
    }
}
