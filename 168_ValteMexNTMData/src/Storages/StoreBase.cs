using System;

namespace ValteMex.NTM.Data.Storages
{
    /// <summary>
    /// A store that the data accessors are initialized with.
    /// </summary>
    public abstract class StoreBase : IDisposable
    {
        public virtual void Dispose()
        {
        }
    }
}
