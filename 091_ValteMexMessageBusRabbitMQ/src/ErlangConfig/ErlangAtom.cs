using System.Text.RegularExpressions;

namespace ValteMex.MessageBus.RabbitMQ.ErlangConfig
{
	/// <summary>
	/// Erlang atom; written bare when it is a plain lower-case name, otherwise in single quotes.
	/// </summary>
	class ErlangAtom : ErlangValue
	{
		private static readonly Regex PlainAtom = new Regex("^[a-z][a-zA-Z0-9_@]*$");

		public ErlangAtom(string value)
		{
			Value = value;
		}

		public string Value { get; }

		public override string ToString()
		{
			return PlainAtom.IsMatch(Value) ? Value : "'" + Escape(Value, "'") + "'";
		}

		protected internal override bool IsMultiline() => false;
	}
}
