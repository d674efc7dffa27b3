using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.InformationService.Linq
{
    [AttributeUsage(AttributeTargets.Class)]
    public class EntityAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the name of the entity == TABLE NAME (including the schema). For example: Orion.Accounts
        /// </summary>
        /// <value>The name of the entity (a.k.a. table name).</value>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
        public string EntityName { get; set; }

        /// <summary>
        /// The name is stored as given, schema included, and is not checked for null or format.
        /// </summary>
        public EntityAttribute(string entityName)
        {
            EntityName = entityName;
        }
    }
}
