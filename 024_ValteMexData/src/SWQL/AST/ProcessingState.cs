/*
 * Carries a conceptual alias, storage alias and partition name as an immutable value: each Set
 * method clones the current state and changes one field on the copy, leaving the original
 * untouched. Because no instance changes after creation, the shared Empty instance, with all three
 * values null, can be handed out to any caller.
 */
using ValteMex.Data.SWQL;

namespace ValteMex.Data.SWQL.AST
{
    internal class ProcessingState
    {
        private static readonly ProcessingState empty = new ProcessingState();
        public string ConceptualAlias { get; private set; }

        public string StorageAlias { get; private set; }

        public string PartitionName { get; private set; }

        public static ProcessingState Empty => empty;
        /// <summary>
        /// Copies all three values; the Set methods rely on this to keep the fields they do not
        /// change.
        /// </summary>
        public ProcessingState Clone()
        {
            return new ProcessingState() {
                ConceptualAlias = this.ConceptualAlias,
                StorageAlias = this.StorageAlias,
                PartitionName = this.PartitionName
            };
        }

        public ProcessingState SetConceptualAlias(string conceptualAlias)
        {
            ProcessingState newState = this.Clone();
            newState.ConceptualAlias = conceptualAlias;
            return newState;
        }

        public ProcessingState SetStorageAlias(string storageAlias)
        {
            ProcessingState newState = this.Clone();
            newState.StorageAlias = storageAlias;
            return newState;
        }

        public ProcessingState SetPartitionName(string partitionName)
        {
            ProcessingState newState = this.Clone();
            newState.PartitionName = partitionName;
            return newState;
        }
    }
}
