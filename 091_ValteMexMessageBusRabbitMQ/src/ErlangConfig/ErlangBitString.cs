namespace ValteMex.MessageBus.RabbitMQ.ErlangConfig
{
	/// <summary>
	/// Erlang binary such as &lt;&lt;"rabbit@HOST"&gt;&gt;, always written on one line.
	/// </summary>
	class ErlangBitString : ErlangList
	{
		protected internal override bool IsMultiline() => false;

		protected internal override string LeftDelimiter => "<<";
		protected internal override string RightDelimiter => ">>";
	}
}
