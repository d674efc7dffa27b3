/*
 * Contract for a collection that describes itself as a single string.
 */
namespace ValteMex.NTM.Client.MapDetails
{
    internal interface IStringValuesCollectionBase
    {
        string GetDescription();
    }
}
