using System;

namespace ValteMex.Orion.Core.Common.InformationService
{
	/// <summary>
	/// Causes <see cref="SwisSchemaProvider"/> to cache values during the scope of this object.
	/// </summary>
	public sealed class SwisSchemaScope : IDisposable
	{
		/// <summary>
		/// Per thread, so scopes on different threads never share a cache, and a scope must be
		/// disposed on the thread that created it.
		/// </summary>
		[ThreadStatic]
		private static SwisSchemaScope current;
		private readonly bool topLevel;
		private ScopedSchemaCache.BoxedValue value;

		/// <summary>
		/// Initializes a new instance of the <see cref="SwisSchemaScope"/> class.
		/// </summary>
		public SwisSchemaScope()
		{
			if (current == null)
			{
				this.topLevel = true;
				// Only the outermost scope on a thread owns the cache; nested scopes share it and
				// their Dispose does nothing.
				this.value = new ScopedSchemaCache.BoxedValue();
				current = this;
			}
		}

		internal static ScopedSchemaCache.BoxedValue CurrentValue => current == null ? null : current.value;

		/// <summary>
		/// Gets a value indicating whether <see cref="SwisSchemaScope"/> is active.
		/// </summary>
		public static bool IsInScope => current != null;

		/// <summary>
		/// Disposes this instance of <see cref="SwisSchemaScope"/>.
		/// </summary>
		public void Dispose()
		{
			if (topLevel)
			{
				current = null;
				value = null;
			}
		}
	}
}
