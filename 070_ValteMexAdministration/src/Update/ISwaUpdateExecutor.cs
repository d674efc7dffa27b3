/*
 * Declares a single parameterless update operation with no return value.
 */
namespace ValteMex.Administration.Update
{
    public interface ISwaUpdateExecutor
    {
        void Update();
    }
}
