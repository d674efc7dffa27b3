/*
 * Declares access checks over entity types, properties and verbs: each overload takes the
 * operations being inspected as AccessControlOperations and returns an AccessControlOperations
 * value.
 */
using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Query
{
    public interface IAccessControlResolver
    {
        AccessControlOperations ResolveAccess(IEntityType entityType, AccessControlOperations inspectedOperations);

        AccessControlOperations ResolveAccess(IProperty property, AccessControlOperations inspectedOperations);

        AccessControlOperations ResolveAccess(IEntityVerb verb, AccessControlOperations inspectedOperations);

        AccessControlOperations OperationSupported(IEntityType entityType, AccessControlOperations inspectedOperations);

        AccessControlOperations OperationSupported(IProperty property, AccessControlOperations inspectedOperations);

        AccessControlOperations OperationSupported(IEntityVerb verb, AccessControlOperations inspectedOperations);

        /// <summary>
        /// Checks a single right given by name rather than a schema element.
        /// </summary>
        bool IsUserRightGranted(string userRight);
    }
}
