/*
 * Declares a single parameterless cleaning attempt with no return value.
 */
namespace ValteMex.Administration.Utils
{
    public interface ITempCleaner
    {
        void TryClean();
    }
}
