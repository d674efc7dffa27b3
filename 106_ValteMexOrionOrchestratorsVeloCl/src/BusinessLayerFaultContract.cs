/*
 * Carries an exception's message and stack trace as a WCF fault detail; the private fields are the
 * serialized members, filled by SetFaultDetails and exposed read-only.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Common
{
    [DataContract(Namespace = Strings.ServiceNamespace, Name = "BusinessLayerFaultContract")]
    public class BusinessLayerFaultContract
    {
        [DataMember(Order = 1, Name = "Message")]
        private string message;

        [DataMember(Order = 2, Name = "StackTrace")]
        private string stackTrace;

        public string Message => message;

        public string StackTrace => stackTrace;

        /// <summary>
        /// ex is dereferenced without a check, so a null argument throws.
        /// </summary>
        public virtual void SetFaultDetails(System.Exception ex) => SetExceptionInfo(ex);

        private void SetExceptionInfo(System.Exception ex)
        {
            this.message = ex.Message;
            this.stackTrace = ex.StackTrace;
        }
    }
}
