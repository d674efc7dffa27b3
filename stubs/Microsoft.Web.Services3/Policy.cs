// Stand-in for WSE 3.0 (Microsoft.Web.Services3.Design) policy types: plain settings holders.
using System.Collections.ObjectModel;
using Microsoft.Web.Services3.Security;

namespace Microsoft.Web.Services3.Design
{
    public abstract class PolicyAssertion
    {
    }

    public class Policy
    {
        public Policy(PolicyAssertion[] assertions)
        {
            Assertions = new Collection<PolicyAssertion>();
            foreach (var a in assertions)
                Assertions.Add(a);
        }

        public Collection<PolicyAssertion> Assertions { get; }
    }

    public class RequireActionHeaderAssertion : PolicyAssertion
    {
    }

    public class MessageProtectionRequirements
    {
        public bool EncryptBody { get; set; }
        public SignatureOptions SignatureOptions { get; set; }
    }

    public class OperationProtectionRequirements
    {
        public MessageProtectionRequirements Request { get; } = new MessageProtectionRequirements();
        public MessageProtectionRequirements Response { get; } = new MessageProtectionRequirements();
        public MessageProtectionRequirements Fault { get; } = new MessageProtectionRequirements();
    }

    public class AnonymousForCertificateAssertion : PolicyAssertion
    {
        public bool EstablishSecurityContext { get; set; }
        public bool RenewExpiredSecurityContext { get; set; }
        public bool RequireDerivedKeys { get; set; }
        public bool RequireSignatureConfirmation { get; set; }
        public int TtlInSeconds { get; set; }
        public OperationProtectionRequirements Protection { get; } = new OperationProtectionRequirements();
    }
}
