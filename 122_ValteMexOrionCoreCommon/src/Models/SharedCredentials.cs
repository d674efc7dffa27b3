/*
 * Holds a query text with its named-parameter map, and a serializable test-job outcome whose
 * equality compares only the success flag and the message.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	public class SwisQueryData
	{
		public string QueryText;
		/// <summary>
		/// Starts as an empty map, so callers can add parameters without a null check.
		/// </summary>
		public System.Collections.Generic.IDictionary<string, object> Parameters = new System.Collections.Generic.Dictionary<string, object>();
	}
}

namespace ValteMex.Orion.Core.Common.Models
{
	[DataContract(Name = "TestJobResult", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class TestJobResult : IEquatable<TestJobResult>
	{
		[DataMember]
		public bool Success
		{
			get;
			set;
		}

		[DataMember(EmitDefaultValue = false)]
		public string Message
		{
			get;
			set;
		}

		public bool Equals(TestJobResult obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (object.ReferenceEquals(this, obj))
			{
				return true;
			}
			// The exact type check means an instance never equals a derived-type instance, even
			// with matching values.
			if (GetType() != obj.GetType())
			{
				return false;
			}
			if (Success.Equals(obj.Success)) return string.Equals(Message, obj.Message);
			return false;
		}
	}
}
