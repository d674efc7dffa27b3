/*
 * Caches one value; both implementations here call source only on a miss.
 */
using System;

namespace ValteMex.Orion.Core.Common.InformationService
{
    public interface ISingleValueCache<T>
    {
        T GetOrAdd(Func<T> source);
    }
}
