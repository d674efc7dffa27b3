/*
 * Sequence that hands out one given enumerator only once: the first GetEnumerator returns it, and
 * every later call gets the shared empty enumerator, so a second foreach yields nothing instead of
 * restarting a forward-only source.
 */
using System.Collections;
using System.Collections.Generic;

namespace ValteMex.Database.Client.Internals
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    internal sealed class EnumerableOnce<T> : IEnumerable<T>
    {
        private IEnumerator<T> m_enumerator;

        public EnumerableOnce(IEnumerator<T> enumerator)
        {
            m_enumerator = enumerator;
        }

        public IEnumerator<T> GetEnumerator()
        {
            IEnumerator<T> res = m_enumerator;

            // Swapped before returning so the same enumerator is never given to two loops.
            m_enumerator = EmptyEnumerator<T>.Instance;

            return res;
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
