using System.Collections.Generic;
using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.Orion.Core.Common.Indications;

namespace ValteMex.Orion.Swis.PubSub.Publisher
{
    /// <summary>
    /// Makes the information service publisher that indications fall back to.
    /// </summary>
    public interface IIndicationPublisherCreator
    {
        IIndicationPublisher Create();
    }

    /// <summary>
    /// Reports indications given as IIndication, one or many.
    /// </summary>
    public interface IIndicationReporterPublisher
    {
        void ReportIndication(IIndication indication);

        void ReportIndications(IEnumerable<IIndication> indications);
    }
}
