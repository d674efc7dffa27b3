namespace ValteMex.NTM.MapModel.Interface
{
    /// <summary>
    /// The settings a discovery wizard scene is opened with.
    /// </summary>
    public interface IInitDataForScene
    {
    }
}
