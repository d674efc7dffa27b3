/*
 * Declares the callback that a refresh subscriber implements, which receives the RefreshType.
 */
namespace ValteMex.Administration.Common.Refresh
{
    public interface IResetable
    {
        void Reset(RefreshType type);
    }
}
