using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// The fault detail that Orion services send back when an operation fails: the failure's
    /// message and exception type. Modules derive their own fault types from it.
    /// </summary>
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class CoreFaultContract
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string ExceptionType { get; set; }

        public virtual void SetFaultDetails(Exception ex)
        {
            if (ex == null)
                throw new ArgumentNullException(nameof(ex));

            Message = ex.Message;
            ExceptionType = ex.GetType().FullName;
        }
    }
}
