/*
 * Serializable outcome of a login check: success flag, error message and enterprise id.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Common.Models
{
    [DataContract(Namespace = Strings.ServiceNamespace, Name = "LoginResult")]
    public class LoginResult
    {
        [DataMember]
        public bool LoginSucceeded { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public int EnterpriseId { get; set; }

        /// <summary>
        /// Formats only the success flag and error message, e.g. [LoginSucceeded:False,
        /// ErrorMessage:denied].
        /// </summary>
        public override string ToString()
        {
            return $"[{nameof(LoginSucceeded)}:{LoginSucceeded}, " +
                $"{nameof(ErrorMessage)}:{ErrorMessage}]";
        }
    }
}
