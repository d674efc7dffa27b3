/*
 * Supplies access-control resolvers: CreateDefault calls a creator delegate registered through
 * AssignDefaultCreator and falls back to one shared built-in resolver when no creator is set or
 * the creator returns null. The built-in resolver masks each request down to Read and Invoke for
 * entity types, Read for properties and Invoke for verbs, and it grants every user right.
 */
using System;
using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Query
{
    public static class AccessControlFactory
    {
        /// <summary>
        /// Replaces any earlier creator for the whole process; passing null makes CreateDefault
        /// return the built-in resolver again.
        /// </summary>
        public static void AssignDefaultCreator(Func<IAccessControlResolver> defaultCreator)
        {
            _defaultCreator = defaultCreator;
        }

        public static IAccessControlResolver CreateDefault()
        {
            // Reading the field once means the null check and the call use the same delegate even
            // if another thread reassigns it in between.
            var defaultCreator = _defaultCreator;

            IAccessControlResolver accessControlResolver = defaultCreator != null ? defaultCreator() : null;

            // A creator that returns null also gets the built-in resolver, so callers never
            // receive null here.
            return accessControlResolver ?? DefaultResolver;            
        }

        private static Func<IAccessControlResolver> _defaultCreator;
        /// <summary>
        /// Only this one instance is created, and every fallback from CreateDefault shares it.
        /// </summary>
        private static readonly IAccessControlResolver DefaultResolver = new DefaultAccessControlResolver();

        private class DefaultAccessControlResolver : IAccessControlResolver
        {
            #region IAccessControlResolver Members

            public AccessControlOperations ResolveAccess(IEntityType entityType, AccessControlOperations inspectedOperations)
            {
                // Masking keeps only requested bits: a request for Read alone returns Read, and a
                // request with neither flag returns no flags.
                return (AccessControlOperations.Invoke | AccessControlOperations.Read) & inspectedOperations;
            }

            public AccessControlOperations ResolveAccess(IProperty property, AccessControlOperations inspectedOperations)
            {
                return AccessControlOperations.Read & inspectedOperations;
            }

            public AccessControlOperations ResolveAccess(IEntityVerb verb, AccessControlOperations inspectedOperations)
            {
                return AccessControlOperations.Invoke & inspectedOperations;
            }

            /// <summary>
            /// The OperationSupported methods apply the same masks as the ResolveAccess methods.
            /// </summary>
            public AccessControlOperations OperationSupported (IEntityType entityType, AccessControlOperations inspectedOperations)
            {
                return (AccessControlOperations.Invoke | AccessControlOperations.Read) & inspectedOperations;
            }

            public AccessControlOperations OperationSupported (IProperty property, AccessControlOperations inspectedOperations)
            {
                return AccessControlOperations.Read & inspectedOperations;
            }

            public AccessControlOperations OperationSupported (IEntityVerb verb, AccessControlOperations inspectedOperations)
            {
                return AccessControlOperations.Invoke & inspectedOperations;
            }

            public bool IsUserRightGranted (string userRight)
            {
                // Every right, including null or empty names, is granted.
                return true;
            }

            #endregion
        }
    }
}
