/*
 * Wraps one top-level term; writing it emits the term followed by a period and a newline, as
 * ParseStatements expects.
 */
using System.IO;

namespace ValteMex.MessageBus.RabbitMQ.ErlangConfig
{
	class ErlangStatement : ErlangValue
	{
		public ErlangValue Value { get; set; }

		protected internal override bool IsMultiline() => Value.IsMultiline();

		public override void WriteTo(TextWriter writer, int indent = 1)
		{
			Value.WriteTo(writer, indent);
			writer.WriteLine(".");
		}
	}
}
