namespace ValteMex.Compatibility.Framework.Interfaces
{
    public interface IProductCompareRule
    {
        EvaluatorResult AreProductsCompatible(ProductDescription productDescription, ProductDescription productDescriptionToCompare);
    }
}
