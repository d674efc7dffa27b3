using ValteMex.Orion.Platform.Models;

namespace ValteMex.Orion.Web.Platform.Converters.Interfaces
{
    /// <summary>
    /// Service for implementing custom opid converter
    /// You also must register your service in <see cref="ValteMex.Orion.NetObjects.WindsorServiceLocator.Current"/>
    /// </summary>
    public interface ICustomNetObjectOpidConverter
    {
        /// <summary>
        /// Gets the net object prefix this converter handles
        /// </summary>
        string NetObjectPrefix { get; }

        /// <summary>
        /// Returns true, if conversion from <paramref name="netObjectId"/> to <paramref name="opid"/> was successful
        /// and conversion will be stopped with this result
        /// Only used when <see cref="INetObjectOpidConverter.GetOpid(string, int?)"/>  select <see cref="ICustomNetObjectOpidConverter"/> as converter
        /// This happen when <seealso cref="NetObjectPrefix"/> is same
        /// </summary>
        /// <param name="netObjectId">Net object id with prefix and following `:`</param>
        /// <param name="opid">Reference on <see cref="Opid"/></param>
        /// <param name="siteId"></param>
        /// <returns></returns>
        bool TryConvert(string netObjectId, out Opid opid, int? siteId = null);
    }
}
