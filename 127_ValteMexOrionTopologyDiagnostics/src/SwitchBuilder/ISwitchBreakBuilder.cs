/*
 * Break hands back the switch builder so that further cases can be added.
 */
namespace ValteMex.Orion.TopologyDiagnostics.SwitchBuilder
{
    public interface ISwitchBreakBuilder<TInput, TResult>
    {
        ISwitchBuilder<TInput, TResult> Break();
    }
}
