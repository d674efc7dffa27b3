using ValteMex.Internationalization.Registrar;

// ReSharper disable once CheckNamespace
namespace ValteMex.Orion.Core.Common.i18n.Registrar
{
    /// <summary>
    /// Marked obsolete for backward compatibility only to NTA 3.9 at October 2013.
    /// </summary>
    [System.Obsolete("Remove when NTA 3.9 is no longer supported")]
    public interface IResourceStringRegistrar : ValteMex.Internationalization.Registrar.IResourceStringRegistrar
    {
        /// <summary>
        /// Kept so older callers compiled against this namespace still bind; the base interface
        /// carries the rest of the contract.
        /// </summary>
        string GetResourceString(string ResourceManagerId, string ResourceKey);
    }
}
