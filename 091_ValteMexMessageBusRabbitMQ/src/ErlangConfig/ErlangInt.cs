using System.Globalization;

namespace ValteMex.MessageBus.RabbitMQ.ErlangConfig
{
	class ErlangInt : ErlangValue
	{
		public ErlangInt(int value)
		{
			Value = value;
		}

		public int Value { get; }

		public override string ToString()
		{
			return Value.ToString(CultureInfo.InvariantCulture);
		}

		protected internal override bool IsMultiline() => false;
	}
}
