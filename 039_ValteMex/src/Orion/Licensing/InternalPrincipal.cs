/*
 * Builds three shared claims principals for licensing code: System, User and Invariant. Each
 * carries a name claim and a LICENSING identity-source claim, and System and User add a SYSTEM or
 * USER role claim. Each is built once by a Create method that fills a fresh ClaimsIdentity through
 * AddClaim and wraps it in a serializable ClaimsPrincipal subclass. The extension methods check
 * any principal: ThrowIfNotLicensing rejects one that lacks the identity-source claim. IsSystem
 * and IsUser run that check before testing their role claim, so a principal from outside this
 * class throws instead of returning false.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Claims;
using System.Security.Principal;

namespace ValteMex.Orion.Licensing
{
    internal static class InternalPrincipal
    {
        /// <summary>
        /// The name claim value is shared by all three principals, so they differ only by their
        /// role claim.
        /// </summary>
        private const string LicensingIdentity = "Licensing Identity";

        /// <summary>
        /// These initializers run once, in this order, on first use of the class; every access
        /// returns the same instance, so any change made to one is seen by all callers.
        /// </summary>
        public static readonly ClaimsPrincipal System = CreateSystem();
        public static readonly ClaimsPrincipal User = CreateUser();
        public static readonly ClaimsPrincipal Invariant = CreateInvariant();

        private static ClaimsPrincipal CreateSystem()
        {
            // The identity is created without an authentication type, so IsAuthenticated is false
            // for these principals.
            var identity = new ClaimsIdentity();

            AddClaim(identity, "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", LicensingIdentity);
            AddClaim(identity, "http://schemas.valtemex.com/2016/Orion/Licensing/claims/identity-source", "LICENSING");
            AddClaim(identity, "http://schemas.microsoft.com/ws/2008/06/identity/claims/role", "SYSTEM");

            return new PrincipalWrapper(identity);
        }

        private static ClaimsPrincipal CreateUser()
        {
            var identity = new ClaimsIdentity();

            AddClaim(identity, "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", LicensingIdentity);
            AddClaim(identity, "http://schemas.valtemex.com/2016/Orion/Licensing/claims/identity-source", "LICENSING");
            AddClaim(identity, "http://schemas.microsoft.com/ws/2008/06/identity/claims/role", "USER");

            return new PrincipalWrapper(identity);
        }

        /// <summary>
        /// No role claim is added here, so ThrowIfNotLicensing passes for this principal while
        /// IsSystem and IsUser both return false.
        /// </summary>
        private static ClaimsPrincipal CreateInvariant()
        {
            var identity = new ClaimsIdentity();

            AddClaim(identity, "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", LicensingIdentity);
            AddClaim(identity, "http://schemas.valtemex.com/2016/Orion/Licensing/claims/identity-source", "LICENSING");

            return new PrincipalWrapper(identity);
        }

        private static void AddClaim(ClaimsIdentity identity, string type, string value)
        {
            // Every claim is a string-typed value whose issuer and original issuer are the same
            // named authority, and whose Subject is the identity it is added to.
            var claimValue = new Claim(
                type, value,
                "http://www.w3.org/2001/XMLSchema#string",
                "Licensing Authority",
                "Licensing Authority",
                identity);
            identity.AddClaim(claimValue);
        }

        /// <summary>
        /// Only the identity-source claim with value LICENSING is checked, not name or role, so any
        /// principal that carries that one claim passes.
        /// </summary>
        public static void ThrowIfNotLicensing(this ClaimsPrincipal principal)
        {
            if (principal == null)
                throw new ArgumentNullException(nameof(principal));

            if (!principal.HasClaim(Types.IdentitySource, Values.IdentitySource))
                throw new AuthorizationException($"The principal '{principal.Identity.Name}' is invalid.");
        }

        public static bool IsSystem(this ClaimsPrincipal principal)
        {
            if (principal == null)
                throw new ArgumentNullException(nameof(principal));

            // A principal without the licensing claim throws AuthorizationException here instead
            // of yielding false.
            ThrowIfNotLicensing(principal);

            return principal.HasClaim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", "SYSTEM");
        }

        public static bool IsUser(this ClaimsPrincipal principal)
        {
            if (principal == null)
                throw new ArgumentNullException(nameof(principal));

            ThrowIfNotLicensing(principal);

            return principal.HasClaim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", "USER");
        }

        /// <summary>
        /// The type is serializable and exposes the base deserialization constructor, so the
        /// principals can be serialized and restored as this type.
        /// </summary>
        [Serializable]
        private class PrincipalWrapper : ClaimsPrincipal
        {
            public PrincipalWrapper(IIdentity identity) : base(identity)
            {
            }

            [SecurityCritical]
            protected PrincipalWrapper(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }

            /// <summary>
            /// The text form comes from the Format extension rather than from the base class.
            /// </summary>
            public override string ToString()
            {
                return this.Format();
            }
        }

        /// <summary>
        /// These constants must match the literals passed to AddClaim; if one is changed without
        /// the other, ThrowIfNotLicensing rejects the principals built above.
        /// </summary>
        private static class Types
        {
            public const string IdentitySource = "http://schemas.valtemex.com/2016/Orion/Licensing/claims/identity-source";
        }

        private static class Values
        {
            public const string IdentitySource = "LICENSING";

            public const string RoleSystem = "SYSTEM";
            public const string RoleUser = "USER";
        }
    }
}
