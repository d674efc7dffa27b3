namespace ValteMex.Netflow.Common.CBQoS
{
    /// <summary>
    /// CBQoS global settings (integer values, null where unset) in the Settings table.
    /// </summary>
    public interface ICBQoSGlobalSettingsDAL : IGlobalSettingsDALBase<int?>
    {
    }
}
