/*
 * Provides a null-propagating selector. A null source returns the default of the result type
 * without calling the selector; otherwise the selector's result is returned.
 */
using System;

namespace ValteMex.Administration.Utils.Extensions
{
    public static class NullCheckExtensions
    {
        public static TInner SelectOrDefault<T, TInner>(this T source, Func<T, TInner> selector) where T : class
        {
            if (source == null)
            {
                return default(TInner);
            }

            return selector(source);
        }
    }
}
