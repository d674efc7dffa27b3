/*
 * Composite key over an ordered array of attribute values, with equality by sequence and its hash
 * and text form built from the same attributes.
 */
using System;
using System.Linq;

namespace ValteMex.Orion.Core.Common.Models
{
	public class NetObjectKey
	{
		public object[] KeyAttributes { get; set; }

		public NetObjectKey(params object[] keyAttributes)
		{
			if (keyAttributes == null)
			{
				throw new ArgumentNullException();
			}
			KeyAttributes = keyAttributes;
		}

		protected bool Equals(NetObjectKey other)
		{
			if (KeyAttributes == null || other.KeyAttributes == null)
			{
				// The setter can null the array after construction; two null arrays are equal, one
				// null array is not.
				return KeyAttributes == other.KeyAttributes;
			}
			// Order matters, and each element is compared with its default equality.
			return KeyAttributes.SequenceEqual(other.KeyAttributes);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			if (obj.GetType() != GetType())
			{
				return false;
			}
			return Equals((NetObjectKey)obj);
		}

		public override int GetHashCode()
		{
			if (KeyAttributes == null)
			{
				return 0;
			}
			int num = 1;
			object[] keyAttributes = KeyAttributes;
			foreach (object obj in keyAttributes)
			{
				// Starts at 1 and folds in num*17 plus each attribute's hash; for example {3, 4}
				// gives (1*17+3)*17+4 = 344.
				num = num * 17 + obj.GetHashCode();
			}
			return num;
		}

		public override string ToString()
		{
			if (KeyAttributes == null)
			{
				return "null";
			}
			// Joins the attributes with colons inside brackets, so {3, 4} becomes [3:4].
			return $"[{string.Join(":", KeyAttributes)}]";
		}
	}
}
