/*
 * Declares one method that registers product catalog update work on a Quartz IScheduler supplied
 * by the caller.
 */
namespace ValteMex.Administration.ProductCatalog
{
    using Quartz;

    public interface IProductCatalogUpdateScheduler
    {
        void Schedule(IScheduler scheduler);
    }
}
