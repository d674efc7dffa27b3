/*
 * Extends the primary store contract as disposable, exposing a persistent repository and a way to
 * mark it corrupted.
 */
using System;
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Orion.Licensing.Store
{
    internal interface IPersistentPrimaryStore : IPrimaryStore, IDisposable
    {
        IPersistentLicenseRepository Repository { get; }

        void SetCorrupted();
    }
}
