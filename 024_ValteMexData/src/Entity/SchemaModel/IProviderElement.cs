using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Represents a provider factory element
    /// </summary>
    public interface IProviderElement: ISchemaElement
    {
        /// <summary>
        /// Returns the type name for this provider
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// Settings that should be passed to the providerr
        /// </summary>
        ISchemaElementLookup<ISettingElement> Settings { get; }

        /// <summary>
        /// Currently supported set of functions available
        /// </summary>
        ISchemaElementLookup<IFunctionElement> Functions { get; }
    }
}
