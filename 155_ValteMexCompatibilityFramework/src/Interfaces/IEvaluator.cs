namespace ValteMex.Compatibility.Framework.Interfaces
{
    public interface IEvaluator
    {
        EvaluatorResult Process();
    }
}
