namespace ValteMex.Compatibility.Framework
{
    public enum ProductFamily
    {
        Unspecified,
        Orion,
        OrionOrSam,
        UnifiedITManager
    }
}
