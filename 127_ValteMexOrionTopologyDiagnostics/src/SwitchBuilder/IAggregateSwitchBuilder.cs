namespace ValteMex.Orion.TopologyDiagnostics.SwitchBuilder
{
    /// <summary>
    /// What a case's Return hands back: the switch to add further cases to, or to break after the case.
    /// </summary>
    public interface IAggregateSwitchBuilder<TInput, TResult> : ISwitchBuilder<TInput, TResult>, ISwitchBreakBuilder<TInput, TResult>
    {
    }
}
