/*
 * Describes one system command for a data contract by its name, its description, its parameter
 * list and its output column list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Netflow.FastBit.Contract
{
	[DataContract]
	public class FastBitSysCommandInfo
	{
		public FastBitSysCommandInfo(string name, string description, List<FastBitSysCommandElementInfo> parameters, List<FastBitSysCommandElementInfo> columns)
		{
			Name = name;
			Description = description;
			Parameters = parameters;
			OutputColumns = columns;
		}

		[DataMember]
		public string Name { get; private set; }

		[DataMember]
		public string Description { get; private set; }

		[DataMember]
		public List<FastBitSysCommandElementInfo> Parameters { get; private set; }

		[DataMember]
		public List<FastBitSysCommandElementInfo> OutputColumns { get; private set; }

		/// <summary>
		/// Builds a call-style signature from each parameter's own ToString. For example, Name
		/// "foo" with two parameters gives "foo(a, b)", where a and b are those strings, and no
		/// parameters gives "foo()".
		/// </summary>
		public override string ToString()
		{
			string strParams = string.Empty;
			string sep = "";
			foreach (var item in Parameters)
			{
				strParams += sep + item.ToString();
				sep = ", ";
			}

			return this.Name + "(" + strParams + ")";
		}
	}
}
