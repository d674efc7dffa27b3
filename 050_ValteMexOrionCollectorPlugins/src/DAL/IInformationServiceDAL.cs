/*
 * Exposes one lookup that returns an integer maximum for a named element.
 */
namespace ValteMex.Orion.Collector.Plugins.DAL
{
    public interface IInformationServiceDAL
    {
        int GetMaxElements(string elementName);
    }
}
