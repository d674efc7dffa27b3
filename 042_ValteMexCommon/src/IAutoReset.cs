namespace ValteMex.Common
{
    /// <summary>
    /// A value that can be returned to its initial state.
    /// </summary>
    public interface IAutoReset
    {
        void Reset();
    }
}
