/*
 * Parses string expressions into compiled delegates with System.Linq.Dynamic and keeps them in a
 * process-wide dictionary, so the same expression for the same types is compiled once. The public
 * static methods always use a caching instance. An instance built with ignoreCache neither reads
 * nor writes the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq.Dynamic;

namespace ValteMex.Orion.Core.Common.Dynamic
{
    public class LambdaHelper
    {
        private static readonly Dictionary<string, object> Lambdas = new Dictionary<string, object>(StringComparer.Ordinal);
        private static readonly object Gate = new object();
        private readonly bool _ignoreCache;

        internal LambdaHelper()
        {
            _ignoreCache = false;
        }

        internal LambdaHelper(bool ignoreCache)
        {
            _ignoreCache = ignoreCache;
        }

        public static Func<T, TR> GetLambda<T, TR>(string value)
        {
            return new LambdaHelper().GetLambdaImpl<T, TR>(value, true);
        }

        public static Func<T, TR> GetLambda<T, TR>(string value, bool allowThrow)
        {
            return new LambdaHelper().GetLambdaImpl<T, TR>(value, allowThrow);
        }

        internal Func<T, TR> GetLambdaImpl<T, TR>(string value, bool allowThrow)
        {
            if (value == null)
            {
                if (allowThrow)
                    throw new ArgumentNullException(nameof(value));
                return null;
            }

            // Example: int to bool with "it > 5" keys as "System.Int32;System.Boolean;it > 5";
            // case is significant to the dictionary.
            var key = typeof(T).FullName + ";" + typeof(TR).FullName + ";" + value;

            // Parsing and compiling run inside the single lock, so concurrent callers wait on each
            // other, and a later caller for the same key finds the first caller's delegate.
            lock (Gate)
            {
                if (!_ignoreCache)
                {
                    if (Lambdas.TryGetValue(key, out var l))
                        return (Func<T, TR>)l;
                }

                try
                {
                    var lambda = DynamicExpression.ParseLambda<T, TR>(value).Compile();
                    if (!_ignoreCache)
                        Lambdas[key] = lambda;
                    return lambda;
                }
                catch (Exception)
                {
                    // Failed parses are never cached, so a bad expression is parsed again on every
                    // call. With allowThrow false, the caller gets null, the same as for a null
                    // value.
                    if (allowThrow)
                        throw;
                    return null;
                }
            }
        }
    }
}
