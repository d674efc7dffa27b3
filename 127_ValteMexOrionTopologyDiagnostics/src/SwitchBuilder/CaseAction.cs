/*
 * A callback that receives a switch context typed by input and result.
 */
namespace ValteMex.Orion.TopologyDiagnostics.SwitchBuilder
{
    public delegate void CaseAction<TInput, TResult>(SwitchContext<TInput, TResult> context);
}
