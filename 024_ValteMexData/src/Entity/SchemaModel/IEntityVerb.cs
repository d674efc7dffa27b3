using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Custom operation on an entity type, carried out by calling MethodName on the CodeBehind
    /// type.
    /// </summary>
    public interface IEntityVerb: ISchemaElement, IEntityWithFeatures
    {
        /// <summary>
        /// CLR Type the VERB is implemented in
        /// </summary>
        string CodeBehind { get; }

        /// <summary>
        /// CLR Method being invoked
        /// </summary>
        string MethodName { get; }

        /// <summary>
        /// Object references returned from query should not be released
        /// </summary>
        bool PreserveRefs { get; }

        /// <summary>
        /// Access restrictions for this type
        /// </summary>
        IAccessControl AccessControl { get; }

        /// <summary>
        /// The return type of custom verb, which must be primitive
        /// </summary>
        string ReturnType { get; }

        /// <summary>
        /// Arguments this dynamic verb expect, empty if not arguments
        /// </summary>
        IDynamicVerbArguments Arguments { get; }


        /// <summary>
        /// Marked obsolete verbs give ObsolescenceReason as their reason.
        /// </summary>
        bool IsObsolete { get; }
        string ObsolescenceReason { get; }
        bool IsInternal { get; }
    }
}
