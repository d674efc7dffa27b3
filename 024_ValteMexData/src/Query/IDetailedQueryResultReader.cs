namespace ValteMex.Data.Query {
	using System;
	using System.Collections.Generic;
	using ValteMex.Data.IXROTRA.AST;
	using ValteMex.Data.Query.PhysicalQueryPlan;
	using System.Xml;

	/// <summary>
	/// A result reader that also exposes the field metadata and the query plan. It must be disposed
	/// after use.
	/// </summary>
	public interface IDetailedQueryResultReader : IQueryResultReader, IDisposable {
		/// <summary>
		/// Returns reconstructed (at least partially) select statement. Useful for 
		/// for streaming plans when result tuples maybe partially consumed.
		/// </summary>
		EntityRef GetSchema();

		bool Flatten { get; }

		void DumpQueryPlan(XmlWriter writer);

		IEnumerable<FieldMetadata> FieldMetadata { get; }
	}
}
