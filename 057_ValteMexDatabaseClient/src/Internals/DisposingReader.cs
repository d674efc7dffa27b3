/*
 * Data reader wrapper that also owns a second disposable, such as the command that produced the
 * reader, and disposes it when the reader is closed.
 */
using System;
using System.Data;

namespace ValteMex.Database.Client.Internals
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage, BehaviorAPI("DisposingReader")]
    public class DisposingReader : DatabaseReader
    {
        private IDisposable RelatedDisposable { get; set; }

        public DisposingReader(IDisposable related, IDataReader dataReader)
            : base(dataReader, false)
        {
            RelatedDisposable = related ?? throw new ArgumentNullException("related");
        }

        /// <summary>
        /// The using captures the current object before the field is swapped for
        /// DisposedAny.Object, so a second Close disposes the placeholder and not the original; the
        /// original is disposed after base.Close, even when base.Close throws.
        /// </summary>
        public override void Close()
        {
            using (RelatedDisposable)
            {
                RelatedDisposable = DisposedAny.Object;
                base.Close();
            }
        }
    }
}
