namespace ValteMex.Compatibility.Framework
{
    public enum MessageCodes
    {
        Success,
        ProductRequiresHigherVersionOfAnotherProduct,
        ProductIsNotInstalledOnMain,
        ProductTypeIsNotCompatibleWithAnother
    }
}
