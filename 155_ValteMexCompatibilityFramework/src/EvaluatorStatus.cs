namespace ValteMex.Compatibility.Framework
{
    public enum EvaluatorStatus
    {
        Successful,
        Failed,
        FailedWithWarning,
        RequirementsNotMet
    }
}
