using System;
using System.Linq;
using System.Text;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	///  Filter Container class for the Node filter JSON Object
	/// </summary>
	public class NodeFilter
	{
		/// <summary>
		/// The property being evaluated.
		/// </summary>
		public string Attribute { get; set; }
		
		/// <summary>
		/// The comparison operator to be used. NOTE: ensure operators are compatible with Attribute data types
		/// </summary>
		/// <example>!=</example>
		/// <example>=</example>
		/// <example>&gt;</example>
		/// <example>&gt;=</example>
		/// <example>&lt;</example>
		/// <example>&lt;=</example>
		/// <example>Like</example>
		/// <example>NotLike</example>
		public string Operator { get; set; }
		
		/// <summary>
		/// A determinator value that is compared against using the Attribute and operator values.
		/// </summary>
		public string Value { get; set; }
		
		/// <summary>
		/// Serializes the prperties into a JSON like string representation
		/// </summary>
		/// <returns>A JSON like string of the serialized properties</returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("{'__type':'Dependent+Expression',");
			builder.AppendFormat("'Prop':'{0}',", Escape(this.Attribute));
			builder.AppendFormat("'Op':'{0}',", Escape(this.Operator));
			builder.AppendFormat("'Val':'{0}'}}", Escape(this.Value));
			return builder.ToString();
		}

		private static string Escape(string text)
		{
			return text == null ? null : text.Replace("\\", "\\\\").Replace("'", "\\'");
		}
	}
}
