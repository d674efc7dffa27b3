namespace ValteMex.Orion.TopologyDiagnostics.SwitchBuilder
{
    /// <summary>
    /// Any case, whatever its input.
    /// </summary>
    public interface ICase
    {
    }

    public interface ICase<in TInput> : ICase
    {
        /// <summary>
        /// Must not change the input, since several cases may be evaluated against it in turn.
        /// </summary>
        bool Evaluate(TInput input);
    }
}
