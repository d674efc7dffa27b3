/*
 * Holds one provider's name, a count raised through IncrementRef and that provider's entities
 * keyed by name.
 */
using System;
using System.Collections.Generic;
using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Query.Processor
{
    internal class ProviderInfo
    {
        public ProviderInfo(string providerName)
        {
            this.ProviderName = providerName;
        }

        public void IncrementRef()
        {
            this.RefCount++;
        }

        public short RefCount { get; private set; }

        public string ProviderName { get; }

        /// <summary>
        /// Keys are compared ordinally ignoring case, so "Node" and "node" name the same entry.
        /// </summary>
        public Dictionary<string, IEntityType> Entities { get; } =
            new Dictionary<string, IEntityType>(StringComparer.OrdinalIgnoreCase);
    }
}
