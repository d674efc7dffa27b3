/*
 * Read-only integer position and size of an item: top, left, width, height.
 */
namespace ValteMex.NTM.Client.UserControls.ActiveButtons
{    
    public interface IActiveItem
    {
        int Top { get; }
        int Left { get; }
        int Width { get; }
        int Height { get; }
    }
}
