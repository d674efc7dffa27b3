namespace ValteMex.Compatibility.Framework.Common
{
    /// <summary>
    /// What a custom rule evaluation checks: one product's install, or a pair of products.
    /// </summary>
    public enum ActionType
    {
        CanInstall,
        CompareTwoProducts
    }
}
