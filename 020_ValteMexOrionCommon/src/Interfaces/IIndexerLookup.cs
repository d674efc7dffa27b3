namespace ValteMex.Orion.Common
{
    /// <summary>
    /// Read-only lookup of a value by name (see LookupAdapter).
    /// </summary>
    public interface IIndexerLookup
    {
        object this[string name] { get; }
    }
}
