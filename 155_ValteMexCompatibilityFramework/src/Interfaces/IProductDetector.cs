namespace ValteMex.Compatibility.Framework.Interfaces
{
    public interface IProductDetector
    {
        bool TryGetInstalledProductInfo(out ProductDescription productDescription);
    }
}
