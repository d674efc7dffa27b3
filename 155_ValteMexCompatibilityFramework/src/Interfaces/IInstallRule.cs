namespace ValteMex.Compatibility.Framework.Interfaces
{
    public interface IInstallRule
    {
        EvaluatorResult CanInstall(ProductDescription productDescription);
    }
}
