/*
 * Answers, for the given products-by-default list, whether to select products by default.
 */
namespace ValteMex.Administration.UpdateEngine
{
    public interface IDefaultSelectionChecker
    {
        bool ShouldSelectProductsByDefault(string[] productsByDefault);
    }
}
