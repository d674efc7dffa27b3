/*
 * Wraps an IDataReader held by the adapter base and forwards the async calls. They go to the inner
 * reader's own async methods when it is a DbDataReader or an IDataReaderAsync, and to the base
 * implementation otherwise. Closing swaps the inner reader for a shared disposed placeholder. It
 * disposes the old reader only when the wrapper owns it, which the keepOpen flag decides at
 * construction. DisposedAny is a do-nothing disposable whose ThrowIfDisposed throws on every call.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Database.Client.Behaviors;

namespace ValteMex.Database.Client.Internals
{
	class DisposedAny: IDisposable, IThrowIfDisposed
	{
		public static readonly IDisposable Object = new DisposedAny();

		public void Dispose() { }

		protected ObjectDisposedException Disposed() { return new ObjectDisposedException(this.ToString()); }
		public void ThrowIfDisposed() { throw this.Disposed(); }
	}

	public class DatabaseReader: DbReaderAdapter, IThrowIfDisposed, IDataReaderAsync
	{
		/// <summary>
		/// When true, the inner reader belongs to someone else, so Close and the enumerators leave
		/// it undisposed.
		/// </summary>
		private readonly bool KeepOpen;

		[Obsolete("Read, do not ask"), ExcludeFromCodeCoverage]
		public override bool HasRows { get { return this.Reader.RecordsAffected != 0; } }

		public DatabaseReader(IDataReader reader)
			: this(reader, keepOpen: false)
		{ }

		public DatabaseReader(IDataReader reader, bool keepOpen)
			: base(reader)
		{
			this.KeepOpen = keepOpen;
		}

		void IThrowIfDisposed.ThrowIfDisposed()
		{
			// A missing reader or a DisposedAny placeholder both count as disposed.
			if (this.Reader is DisposedAny
			 || this.Reader == null) throw new ObjectDisposedException(this.ToString());
		}

		public override void Close()
		{
			if (this.KeepOpen)
			{
				this.Reader = DisposedReader.Instance;
				//Just forget about old opened reader (it's responsibility of its owner/creator/provider to dispose it)
				return;
			}

			// The using captures the old reader before the field is replaced, so that reader is
			// still disposed after the swap even though the field now points at the placeholder.
			using (this.Reader)
			{
				this.Reader = DisposedReader.Instance;
			}
		}

		public override IEnumerator GetEnumerator()
		{
			// The enumerator owns the reader, and so disposes it, only when this wrapper does.
			return new RecordEnumerator(this.Reader, !(this.KeepOpen));
		}

		public override async Task<bool> ReadAsync(CancellationToken cancelToken)
		{
			// DbDataReader is tested first, so a reader that is both types uses its DbDataReader
			// methods.
			switch (this.Reader)
			{
				case System.Data.Common.DbDataReader reader:
					return await reader.ReadAsync(cancelToken).ConfigureAwait(false);
				case IDataReaderAsync reader:
					return await reader.ReadAsync(cancelToken).ConfigureAwait(false);
				default:
					return await base.ReadAsync(cancelToken).ConfigureAwait(false);
			}
		}

		public override async Task<bool> NextResultAsync(CancellationToken cancelToken)
		{
			switch (this.Reader)
			{
				case System.Data.Common.DbDataReader reader:
					return await reader.NextResultAsync(cancelToken).ConfigureAwait(false);
				case IDataReaderAsync reader:
					return await reader.NextResultAsync(cancelToken).ConfigureAwait(false);
				default:
					return await base.NextResultAsync(cancelToken).ConfigureAwait(false);
			}
		}

		public override async Task<bool> IsDBNullAsync(int ordinal, CancellationToken cancelToken)
		{
			switch (this.Reader)
			{
				case System.Data.Common.DbDataReader reader:
					return await reader.IsDBNullAsync(ordinal, cancelToken).ConfigureAwait(false);
				case IDataReaderAsync reader:
					return await reader.IsDBNullAsync(ordinal, cancelToken).ConfigureAwait(false);
				default:
					return await base.IsDBNullAsync(ordinal, cancelToken).ConfigureAwait(false);
			}
		}

		public override async Task<T> GetFieldValueAsync<T>(int ordinal, CancellationToken cancelToken)
		{
			switch (this.Reader)
			{
				case System.Data.Common.DbDataReader reader:
					return await reader.GetFieldValueAsync<T>(ordinal, cancelToken).ConfigureAwait(false);
				case IDataReaderAsync reader:
					return await reader.GetFieldValueAsync<T>(ordinal, cancelToken).ConfigureAwait(false);
				default:
					return await this.base_GetFieldValueAsync<T>(ordinal, cancelToken).ConfigureAwait(false);
			}
		}
		/// <summary>
		/// Calls the base generic method through a plain helper; DebuggerHidden keeps this helper
		/// out of debugger stepping.
		/// </summary>
		[DebuggerHidden]
		private Task<T> base_GetFieldValueAsync<T>(int ordinal, CancellationToken cancellationToken) { return base.GetFieldValueAsync<T>(ordinal, cancellationToken); }
	}
}
