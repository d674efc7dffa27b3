namespace ValteMex.Compatibility.Framework.Interfaces
{
    public interface IProductDetectorFactory
    {
        bool TryGetDetectorForProduct(string productId, out IProductDetector detector);
    }
}
