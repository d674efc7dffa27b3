using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ValteMex.MessageBus.RabbitMQ.ErlangConfig
{
	/// <summary>
	/// Erlang list. A list holding lists or tuples is written one element per line, indented by
	/// its depth; any other list is written on one line.
	/// </summary>
	class ErlangList : ErlangValue
	{
		public List<ErlangValue> Values { get; } = new List<ErlangValue>();

		protected internal virtual string LeftDelimiter => "[";
		protected internal virtual string RightDelimiter => "]";

		public void Add(ErlangValue value)
		{
			Values.Add(value);
		}

		protected internal override bool IsMultiline()
		{
			return Values.Any(v => v is ErlangList);
		}

		public override void WriteTo(TextWriter writer, int indent = 1)
		{
			var multiline = IsMultiline();
			writer.Write(LeftDelimiter);
			for (var i = 0; i < Values.Count; i++)
			{
				if (i > 0)
					writer.Write(multiline ? "," : ", ");
				if (multiline)
					Indent(writer, indent);
				Values[i].WriteTo(writer, multiline ? indent + 1 : indent);
			}
			if (multiline)
				Indent(writer, indent - 1);
			writer.Write(RightDelimiter);
		}
	}
}
