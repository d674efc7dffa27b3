/*
 * Extends the ancillary store contract by exposing a persistent license repository.
 */
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Orion.Licensing.Store
{
    internal interface IPersistentAncillaryStore : IAncillaryStore
    {
        IPersistentLicenseRepository Repository { get; }
    }
}
