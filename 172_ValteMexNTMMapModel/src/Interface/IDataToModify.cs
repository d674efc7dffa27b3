namespace ValteMex.NTM.MapModel.Interface
{
    /// <summary>
    /// The settings each discovery wizard scene fills in turn.
    /// </summary>
    public interface IDataToModify
    {
    }
}
