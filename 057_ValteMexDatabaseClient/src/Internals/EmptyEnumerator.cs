/*
 * Enumerator over no items that is kept as one shared instance: MoveNext always returns false,
 * Current always throws InvalidOperationException, Reset throws NotSupportedException and Dispose
 * does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ValteMex.Database.Client.Internals
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    internal sealed class EmptyEnumerator<T> : IEnumerator<T>
    {
        /// <summary>
        /// Holds no position, so a single instance is shared by every caller of the same element
        /// type.
        /// </summary>
        public static readonly IEnumerator<T> Instance = new EmptyEnumerator<T>();

        public void Dispose() { }

        public bool MoveNext()
        {
            return false;
        }

        public void Reset()
        {
            throw new NotSupportedException("Reset");
        }

        public T Current
        {
            get
            {
                throw new System.InvalidOperationException("Current");
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        object IEnumerator.Current { get { return Current; } }
    }
}
