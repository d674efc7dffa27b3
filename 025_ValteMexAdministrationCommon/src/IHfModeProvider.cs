/*
 * Exposes one flag telling callers whether hotfix mode is active.
 */
namespace ValteMex.Administration.Common
{
    public interface IHfModeProvider
    {
        bool IsHotFixMode { get; }
    }
}
