/*
 * Placeholder sequence for a disposed source: enumerating it, through either the generic or
 * non-generic GetEnumerator, throws ObjectDisposedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ValteMex.Database.Client.Internals
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage, BehaviorAPI("DisposedEnumerable")]
    internal class DisposedEnumerable<T> : IEnumerable<T>
    {
        public static readonly IEnumerable<T> Instance = new DisposedEnumerable<T>();

        public IEnumerator<T> GetEnumerator()
        {
            // The message names the element type, e.g. "IEnumerable{IDataRecord}" for IDataRecord
            // elements.
            throw new ObjectDisposedException("IEnumerable{" + typeof(T).Name + "}");
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
