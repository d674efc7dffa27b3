/*
 * Enumerates the result sets of one data reader, giving each set as a sequence of records that can
 * be walked only once. All the sets share the reader, so moving to the next set leaves behind any
 * unread rows of the one before. Dispose swaps in placeholders, and the reader is disposed only
 * when owned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ValteMex.Database.Client.Internals
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    internal sealed class ResultEnumerator : IEnumerator<IEnumerable<IDataRecord>>
    {
        private int resultCount;
        private readonly bool isOwned;

        private IDataReader DataReader;
        private IEnumerable<IDataRecord> _current;

        public ResultEnumerator(IDataReader reader, bool owned)
        {
            isOwned = owned;
            DataReader = reader ?? throw new ArgumentNullException("reader");
            _current = Enumerable.Empty<IDataRecord>();
        }

        public void Reset()
        {
            throw new NotSupportedException("Reset");
        }

        public bool MoveNext()
        {
            // The reader already sits on its first set, so the first call yields it without
            // NextResult; for two sets A and B, call 1 gives A, call 2 moves to B, and call 3 gets
            // false from NextResult.
            if (resultCount++ == 0 || DataReader.NextResult())
            {
                // The inner enumerator does not own the reader, so ending one set's loop leaves
                // the reader open for the next set.
                _current = new EnumerableOnce<IDataRecord>(new RecordEnumerator(DataReader, false));
                return true;
            }

            return false;
        }

        public IEnumerable<IDataRecord> Current => _current;

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        object IEnumerator.Current => Current;

        public void Dispose()
        {
            var reader = DataReader;

            DataReader = DisposedReader.Instance;
            // Reading Current after Dispose returns a sequence that throws when enumerated.
            _current = DisposedEnumerable<IDataRecord>.Instance;

            if (isOwned)
            {
                reader.Dispose();
            }
        }
    }
}
