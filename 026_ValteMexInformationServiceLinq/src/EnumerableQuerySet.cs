/*
 * Wraps an in-memory sequence so it can be used wherever a query set is expected, as AsQuerySet
 * does for any non-null sequence. LoadEntity and WithNoLock return this same instance, so chaining
 * them changes nothing. Enumeration and the IQueryable members all go straight to the wrapped
 * sequence, so queries built on it run in memory through LINQ to Objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Linq;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.Core;

namespace ValteMex.InformationService.Linq
{
    /// <summary>
    /// IQeeurySet Wrapper over IEnumerable.
    /// </summary>
    /// <typeparam name="T"></typeparam>

    public class EnumerableQuerySet<T> : IQuerySet<T>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enumerable"></param>
        public EnumerableQuerySet(IEnumerable<T> enumerable)
        {
            // A null sequence is rejected here, so later members never dereference null.
            if (enumerable == null)
                throw new ArgumentNullException("enumerable");

            list = enumerable;
        }

        /// <summary>
        /// The type argument is ignored and no loading happens, because the data is already in
        /// memory.
        /// </summary>
        public IQuerySet<T> LoadEntity<TP>()
        {
            return this;
        }

        public IQuerySet<T> WithNoLock()
        {
            return this;
        }

        private readonly IEnumerable<T> list;

        #region IEnumerable<T> implementation

        public IEnumerator<T> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IQueryable<T> implementation

        /// <summary>
        /// Each access calls AsQueryable again instead of caching the result.
        /// </summary>
        public Expression Expression => list.AsQueryable().Expression;

        public Type ElementType => list.AsQueryable().ElementType;

        IQueryProvider IQueryable.Provider => list.AsQueryable().Provider;

        #endregion
    }
}
