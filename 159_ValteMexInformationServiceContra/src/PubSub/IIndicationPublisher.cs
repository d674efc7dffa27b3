using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.InformationService.Contract2.PubSub
{
    /// <summary>
    /// The information service's indication publisher: indications handed to it are delivered to
    /// the subscribers whose subscription queries they match.
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.valtemex.com/2007/08/informationservice/pubsub")]
    public interface IIndicationPublisher
    {
        [OperationContract(IsOneWay = true)]
        void Publish(IList<Indication> indications);
    }

    /// <summary>
    /// The information service's indication reporter: one indication of the given type about the
    /// given source instance.
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.valtemex.com/2007/08/informationservice/pubsub")]
    public interface IIndicationReporter
    {
        [OperationContract(IsOneWay = true)]
        void ReportIndication(string indicationType, PropertyBag indicationProperties, PropertyBag sourceInstanceProperties);
    }

    public interface IIndicationPublisherChannel : IIndicationPublisher, IClientChannel
    {
    }

    public interface IIndicationReporterChannel : IIndicationReporter, IClientChannel
    {
    }
}
