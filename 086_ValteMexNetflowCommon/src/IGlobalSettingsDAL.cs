namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// NetFlow global settings (string values) in the Settings table.
    /// </summary>
    public interface IGlobalSettingsDAL : IGlobalSettingsDALBase<string>
    {
    }
}
