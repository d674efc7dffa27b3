using ValteMex.InformationService.Linq.Core;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace ValteMex.InformationService.Linq
{
    /// <summary>
    /// Different helpers that is specific to LINQ.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Create an enumerable 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static IQuerySet<T> AsQuerySet<T>(this IEnumerable<T> source)
        {
            if (source == null)
                return null; 
            
            return new EnumerableQuerySet<T>(source);
        }
    }
}
