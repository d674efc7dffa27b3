namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// Provides possible values for ValteMex.Infrastructure.NetObjects.NetObject.CanConvert property
    /// </summary>
    public enum NetObjectTypeCanConvert
    {
        /// <summary>
        /// Zero is the default, so an unset value means conversion in both directions.
        /// </summary>
        Both = 0,

        NetObjectToEntity,

        EntityToNetObject
    }
}
