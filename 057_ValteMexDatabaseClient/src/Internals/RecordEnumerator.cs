/*
 * Enumerates the rows of a data reader's current result set, exposing the reader itself as each
 * record. MoveNext advances with Read, and Dispose replaces the reader with the disposed
 * placeholder, disposing the real one only when this enumerator was told it owns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace ValteMex.Database.Client.Internals
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    internal sealed class RecordEnumerator : IEnumerator<IDataRecord>
    {
        private readonly bool isOwned;

        private IDataReader DataReader;
        private IDataRecord DataRecord;

        public RecordEnumerator(IDataReader reader, bool owned)
        {
            isOwned = owned;
            DataReader = reader ?? throw new ArgumentNullException("reader");
            // Before the first successful MoveNext, Current is the disposed placeholder, so
            // reading a field throws.
            DataRecord = DisposedReader.Instance;
        }

        public void Reset()
        {
            throw new NotSupportedException("Reset");
        }

        public bool MoveNext()
        {
            var reader = DataReader;

            if (reader.Read())
            {
                // Current is the same reader object on every row, so a saved record shows
                // whichever row the reader is on now.
                DataRecord = reader;
                return true;
            }

            // Current is not reset here, so after the last row it still refers to the reader.
            return false;
        }

        public IDataRecord Current => DataRecord;

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        object IEnumerator.Current { get { return DataRecord; } }

        public void Dispose()
        {
            // After this, MoveNext calls Read on the placeholder and throws.
            var reader = DataReader;

            DataReader = DisposedReader.Instance;

            if (isOwned)
            {
                reader.Dispose();
            }
        }
    }
}
