/*
 * Wraps one variable binding and exposes its object identifier and its value as string, hex, type
 * and number properties, each of which forwards to the current VarBind and so to the TLVs it
 * holds.
 */
namespace ValteMex.Net.SNMP
{
	public class COID
	{
		private VarBind _varbind;
		public COID()
		{
			_varbind = new VarBind();
		}

		// public OID
		public string OID
		{
			get
			{
				return VarBind.Object.StringValue;
			}
			set
			{
				this.VarBind.Object.StringValue = value;
			}
		}

		// Value
		public string Value
		{
			get
			{
				return this.VarBind.Value.StringValue;
			}
			set
			{
				VarBind.Value.StringValue = value;
			}
		}

		// HexVAlue
		public string HexValue
		{
			get
			{
				return VarBind.Value.HexValue;
			}
			set
			{
				VarBind.Value.HexValue = value;
			}
		}

		// ValueType
		public SNMPValueType ValueType
		{
			get
			{
				return VarBind.Value.Type;
			}
			set
			{
				VarBind.Value.Type = value;
			}
		}

		// NumberValue
		public decimal NumberValue
		{
			get
			{
				return VarBind.Value.NumberValue;
			}
			set
			{
				VarBind.Value.NumberValue = value;
			}
		}

		// VarBind - Returns the internal varbind
		internal VarBind VarBind
		{
			// Recreates an empty binding when the setter or SetInnerVarBind stored null, so the
			// forwarding properties always have an object to read.
			get
			{
				if (_varbind == null)
				{
					_varbind = new VarBind();
				}
				return this._varbind;
			}
			set
			{
				this._varbind = value;
			}
		}

		/// <summary>
		/// COIDs.Item uses this so the wrapper shares the request's own binding, and edits made
		/// through the wrapper reach that request.
		/// </summary>
		internal void SetInnerVarBind(VarBind vb)
		{
			_varbind = vb;
		}
	}
}
