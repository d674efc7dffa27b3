/*
 * Abstracts expanding a location string into a path.
 */
namespace ValteMex.Administration.Utils
{
    public interface IPathExpander
    {
        string ExpandPath(string location);
    }
}
