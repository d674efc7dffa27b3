/*
 * A brace-delimited list that is read as a key/value pair: Key is the first element's atom name
 * and Value is the second element. The two-argument constructor builds {key, value}. The Value
 * setter replaces the second slot or grows the tuple to reach it.
 */
namespace ValteMex.MessageBus.RabbitMQ.ErlangConfig
{
	class ErlangTuple : ErlangList
	{
		public ErlangTuple()
		{
		}

		public ErlangTuple(string key, ErlangValue value)
		{
			Add(new ErlangAtom(key));
			Add(value);
		}

		protected internal override bool IsMultiline()
		{
			return false;
		}

		protected internal override string LeftDelimiter => "{";
		protected internal override string RightDelimiter => "}";

		public string Key
		{
			get
			{
				if (Values.Count > 0 && Values[0] is ErlangAtom)
					return ((ErlangAtom)Values[0]).Value;

				return null;
			}
		}

		public ErlangValue Value
		{
			get
			{
				if (Values.Count > 1)
					return Values[1];

				return null;
			}

			set
			{
				if (Values.Count > 1)
					Values[1] = value;

				else if (Values.Count == 1)
					Add(value);

				else
				{
					// An empty tuple becomes {null, value}, so Key then returns null.
					Add(null);
					Add(value);
				}
			}
		}
	}
}
