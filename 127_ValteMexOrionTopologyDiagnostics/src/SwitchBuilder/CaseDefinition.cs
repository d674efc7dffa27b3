/*
 * Holds one switch entry: its test, its action, whether a match stops, and the default flag.
 */
namespace ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

public class CaseDefinition<TInput, TResult>
{
    public ICase<TInput> Case { get; set; }
    public CaseAction<TInput, TResult> Action { get; set; }
    public bool ShouldBreak { get; set; }
    public bool IsDefault { get; set; }
}
