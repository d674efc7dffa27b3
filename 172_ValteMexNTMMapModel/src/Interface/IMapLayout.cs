namespace ValteMex.NTM.MapModel.Interface
{
    /// <summary>
    /// A map view that hands its drawing to the layout methods.
    /// </summary>
    public interface IMapLayout
    {
        IDrawingComponent GetDrawingComponent();
    }
}
