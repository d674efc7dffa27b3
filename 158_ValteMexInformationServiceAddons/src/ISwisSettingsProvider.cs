using System;

namespace ValteMex.InformationService.Addons
{
    /// <summary>
    /// The host's settings for the queries run on the current thread; NewScope opens a fresh set
    /// that is Current until the scope is disposed.
    /// </summary>
    public interface ISwisSettingsProvider
    {
        ISwisSettings Current { get; }

        ISwisSettingsScope NewScope();
    }

    public interface ISwisSettings
    {
        bool? FederationEnabled { get; set; }
    }

    public interface ISwisSettingsScope : IDisposable
    {
    }
}
