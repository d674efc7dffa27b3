/*
 * Describes a service event by the service name and the server host name, which alone form its
 * source-instance bag; the account goes only to the base indication.
 */
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class OrionServiceIndication : Indication
    {
        /// <summary>
        /// Key names used in the source-instance bag.
        /// </summary>
        private const string ServiceName = "ServiceName";
        private const string ServerHostName = "ServerHostName";

        private readonly string _serviceName;
        private readonly string _serverHostName;

        public OrionServiceIndication(IndicationType indicationType, string account, string serviceName, string serverHostName)
            : base(indicationType, account)
        {
            _serviceName = serviceName;
            _serverHostName = serverHostName;
        }

        public override PropertyBag GetSourceInstanceProperties()
        {
            PropertyBag props = new PropertyBag();
            props.Add(ServiceName, _serviceName);
            props.Add(ServerHostName, _serverHostName);
            return props;
        }
    }
}
