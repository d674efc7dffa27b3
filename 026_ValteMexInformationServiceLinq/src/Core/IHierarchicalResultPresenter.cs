/*
 * Declares a contract for objects that hand back one untyped result.
 */
namespace ValteMex.InformationService.Linq.Core
{
    public interface IHierarchicalResultPresenter
    {
        object GetResult();
    }
}
