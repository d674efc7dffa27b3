namespace ValteMex.Orion.Core.Common.Bindings
{
    using System.IdentityModel.Policy;
    using System.ServiceModel;
    using System.ServiceModel.Security;

    /// <summary>
    /// Custom identity verifier to be able to swap SSL certificate between SWServer (Orion Service) and production
    /// copy of them. Useful for HA cluster replication.
    /// </summary>
    class SWIdentityVerifier : IdentityVerifier
    {
        public override bool CheckAccess(EndpointIdentity identity, AuthorizationContext authContext)
        {
            return true;
        }

        public override bool TryGetIdentity(EndpointAddress reference, out EndpointIdentity identity)
        {
            identity = null;
            return true;
        }
    }
}
