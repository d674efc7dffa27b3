/*
 * Base for all term types. ToString renders through WriteTo, and the default WriteTo writes
 * ToString, so each subclass must override one of the two. The Parse helpers read a single term.
 */
using System.IO;

namespace ValteMex.MessageBus.RabbitMQ.ErlangConfig
{
	abstract class ErlangValue
	{
		public override string ToString()
		{
			var writer = new StringWriter();
			WriteTo(writer);

			return writer.ToString();
		}

		protected internal abstract bool IsMultiline();

		public virtual void WriteTo(TextWriter writer, int indent = 1)
		{
			writer.Write(ToString());
		}

		public static ErlangValue Parse(string erlangText)
		{
			return new ErlangParser(erlangText).ParseValue();
		}

		public static ErlangValue Parse(TextReader reader)
		{
			return new ErlangParser(reader).ParseValue();
		}

		protected void Indent(TextWriter writer, int indent)
		{
			// Writes a newline and then two spaces per level; indent 2 gives four spaces.
			writer.WriteLine();
			for (var i = 0; i < indent; i++)
			{
				writer.Write("  ");
			}
		}

		protected string Escape(string value, string quoteChar)
		{
			// Backslashes are doubled before quotes are prefixed, so a"b\ becomes a\"b\\ and the
			// added backslash is not doubled.
			return value.Replace(@"\", @"\\").Replace(quoteChar, @"\" + quoteChar);
		}
	}
}
