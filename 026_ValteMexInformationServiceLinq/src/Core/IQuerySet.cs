using System.Linq;

namespace ValteMex.InformationService.Linq.Core
{
    /// <summary>
    /// A queryable entity set; ordered so that OrderBy over the provider's sets can be cast back.
    /// </summary>
    public interface IQuerySet<T> : IOrderedQueryable<T>
    {
        /// <summary>
        /// Asks the provider to load the navigation property of type TP with the entity.
        /// </summary>
        IQuerySet<T> LoadEntity<TP>();
    }
}
