using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;

namespace ValteMex.InformationService.Contract2
{
    /// <summary>
    /// The information service (SWIS): SWQL queries, verbs invoked on entities, and create, read,
    /// update and delete of entity instances by their URIs.
    /// </summary>
    [ServiceContract(Namespace = InformationServiceNamespace.Value)]
    public interface IInformationService
    {
        /// <summary>
        /// Runs a SWQL query; the reply's body is the result as XML (see QueryXmlRequest).
        /// </summary>
        [OperationContract(Action = InformationServiceNamespace.Value + "/IInformationService/Query", ReplyAction = "*")]
        [FaultContract(typeof(InfoServiceFaultContract))]
        Message Query(QueryXmlRequest query);

        [OperationContract]
        [FaultContract(typeof(InfoServiceFaultContract))]
        XmlElement Invoke(string entity, string verb, XmlElement[] parameters);

        [OperationContract]
        [FaultContract(typeof(InfoServiceFaultContract))]
        string Create(string entityType, PropertyBag properties);

        [OperationContract]
        [FaultContract(typeof(InfoServiceFaultContract))]
        PropertyBag Read(string uri);

        [OperationContract]
        [FaultContract(typeof(InfoServiceFaultContract))]
        void Update(string uri, PropertyBag propertiesToUpdate);

        [OperationContract]
        [FaultContract(typeof(InfoServiceFaultContract))]
        void BulkUpdate(string[] uris, PropertyBag propertiesToUpdate);

        [OperationContract]
        [FaultContract(typeof(InfoServiceFaultContract))]
        void Delete(string uri);

        [OperationContract]
        [FaultContract(typeof(InfoServiceFaultContract))]
        void BulkDelete(string[] uris);
    }

    public interface IInformationServiceChannel : IInformationService, IClientChannel
    {
    }

    internal static class InformationServiceNamespace
    {
        public const string Value = "http://schemas.valtemex.com/2007/08/informationservice";
    }
}
