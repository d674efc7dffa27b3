/*
 * A double-quoted string term whose text form escapes backslashes and quotes, so the lexer reads
 * back the same value.
 */
namespace ValteMex.MessageBus.RabbitMQ.ErlangConfig
{
	class ErlangString : ErlangValue
	{
		public ErlangString(string value)
		{
			Value = value;
		}

		public string Value { get; }

		public override string ToString()
		{
			return "\"" + Escape(Value, "\"") + "\"";
		}

		protected internal override bool IsMultiline() => false;
	}
}
