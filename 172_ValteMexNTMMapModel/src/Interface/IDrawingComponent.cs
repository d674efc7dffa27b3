/*
 * Declares Configure plus untyped getters for the selected and all nodes and links.
 */
namespace ValteMex.NTM.MapModel.Interface
{
    public interface IDrawingComponent
    {
        void Configure();
        object GetSelectedNodes();
        object GetAllNodes();
        object GetSelectedLinks();
        object GetAllLinks();
    }
}
