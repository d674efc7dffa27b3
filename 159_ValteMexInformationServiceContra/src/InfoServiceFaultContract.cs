using System.Runtime.Serialization;

namespace ValteMex.InformationService.Contract2
{
    /// <summary>
    /// Detail of a fault the information service returns: the technical message and the one meant
    /// for the user.
    /// </summary>
    [DataContract(Namespace = "http://schemas.valtemex.com/2007/08/informationservice")]
    public class InfoServiceFaultContract
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string UserMessage { get; set; }
    }
}
