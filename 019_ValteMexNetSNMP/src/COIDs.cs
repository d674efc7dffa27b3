using System;
using System.Runtime.CompilerServices;

namespace ValteMex.Net.SNMP
{
	/// <summary>
	/// This class represents a custom list that allows callers to add - adjust a list of OIDs using the ValteMex SNMP library.
	/// </summary>
	public class COIDs
	{
		/// <summary>
		/// Bumped by every Add and Clear, so open OIDIndexer instances can detect the change and
		/// throw.
		/// </summary>
		internal Int32 changeCount; // Getting/Setting OIDs will cause this to increase to prevent other enumerations from going out of sync
		private Request _request;
		/// <summary>
		/// Basic constructor for the custom OID list object.
		/// </summary>
		public COIDs()
		{
		}

		/// <summary>
		/// Array access method - allows indexing of the custom OIDs to enumerate and /or alter existing entries
		/// </summary>
		[IndexerName("OtherItemFunc")]
		public COID this[Int32 index]
		{
			get
			{
				COID oidRetVal = Item(index);
				return oidRetVal;
			}
		}

		// checkRequest - Private method to check the internal request object and initialize if needed
		private void checkRequest()
		{
			// The Request is created on first use, so an empty list still reports a count of zero.
			if (_request == null)
			{
				_request = new Request();
			}
		}

		/// <summary>
		/// This method allows callers to lookup OIDs within the custom class using an integer index.
		/// </summary>
		/// <param name="index">Int32 index of the OID to lookup</param>
		public COID Item(Int32 index)
		{
			COID retVal = null;
			checkRequest();
			// Returns null for an index at or past Count; a negative index is left to the
			// underlying list.
			if (index < _request.PDU.VarBinds.Count)
			{
				lock (this)
				{
					VarBind vb = _request.PDU.VarBinds[index];
					// Each call returns a new COID around the same VarBind, so two lookups give
					// different objects that share one entry.
					retVal = new COID();
					retVal.SetInnerVarBind(vb);
				}
			}
			return retVal;
		}

		/// <summary>
		/// This property returns the count of OIDs that the class contains
		/// </summary>
		public Int32 Count
		{
			get
			{
				checkRequest();
				return (_request.PDU.VarBinds.Count);
			}
		}

		/// <summary>
		/// This method allows callers to add a pre-existing COID object to the internal list.
		/// </summary>
		/// <param name="OIDToAdd">
		///	The previously created COID object to insert into the internal collection.
		///</param>
		/// <example>
		/// <code>
		/// COIDs easyTable = new COIDs();
		/// COID sysDescr = new COID();
		/// sysDescr.OID = "1.3.6.1.2.1.1.1.0";
		/// easyTable.AddOID(sysDescr);
		/// </code>
		/// </example>
		public void AddOID(COID OIDToAdd)
		{
			checkRequest();
			if (OIDToAdd == null)
			{
				throw new ArgumentNullException("OIDToAdd");
			}

			lock (this)
			{
				this.changeCount++;

				// The COID's VarBind is stored by reference, so later edits to that COID change
				// the list entry.
				_request.PDU.VarBinds.Add(OIDToAdd.VarBind);
			}
		}

		/// <summary>
		/// This method clears existing OIDs from the underlying collection.
		/// </summary>
		public void Clear()
		{
			checkRequest();
			lock (this)
			{
				this.changeCount++;
				_request.PDU.VarBinds.Clear();
			}
		}

		/// <summary>
		/// This method allows callers to add an OID by passing in the string value.
		/// </summary>
		/// <param name="OID">
		///	The String representing the string OID in decimal form with periods ('.') to separate the items.
		///</param>
		/// <example>
		/// <code>
		/// COIDs easyTable = new COIDs();
		/// easyTable.Add("1.3.6.1.2.1.1.1.0");
		/// </code>
		/// </example>
		public void Add(string OID)
		{
			// A Null-typed value is what leaves the value to the manager or custom class when the
			// request is sent.
			this.Add(OID, "", SNMPValueType.SNMPNull); // ValueType Null is allowed and doesn't get sent on the wire.
		}

		/// <summary>
		/// This method allows callers to add an OID by passing in the string OID and the string value to use when this request / trap is sent.
		/// </summary>
		/// <param name="OID">
		///	The String representing the string OID in decimal form with periods ('.') to separate the items.
		///</param>
		/// <param name="value">
		/// The string representing the value to use in the request / trap being sent.
		/// If no value should be used in the request / trap, a String.Empty (or "") can be passed.
		/// Then the value chosenm by the manager or custom class will be used.
		/// </param>
		/// <example>
		/// <code>
		/// COIDs easyTable = new COIDs();
		/// easyTable.Add("1.3.6.1.2.1.1.1.0", "Some Value");
		/// </code>
		/// </example>
		/// <example>
		/// <code>
		/// COIDs easyTable = new COIDs();
		/// easyTable.Add("1.3.6.1.2.1.1.1.0", "");
		/// </code>
		/// </example>
		public void Add(string OID, string value)
		{
			this.Add(OID, value, string.IsNullOrEmpty(value) ? SNMPValueType.SNMPNull : SNMPValueType.OctetString);
		}

		/// <summary>
		/// This method allows callers to add an OID by passing in the string OID and the string value to use when this request / trap is sent.
		/// </summary>
		/// <param name="OID">
		///	The String representing the string OID in decimal form with periods ('.') to separate the items.
		///</param>
		/// <param name="value">
		/// The string representing the value to use in the request / trap being sent.
		/// If no value should be used in the request / trap, a String.Empty (or "") can be passed.
		/// Then the value chosenm by the manager or custom class will be used.
		/// </param>
		/// <param name="valueType">
		/// The enum value of the type to use when encoding the value.
		///</param>
		/// <example>
		/// <code>
		/// COIDs easyTable = new COIDs();
		/// easyTable.Add("1.3.6.1.2.1.1.1.0", "Some Value", SNMPValueType.OctetString);
		/// </code>
		/// </example>
		/// <example>
		/// <code>
		/// COIDs easyTable = new COIDs();
		/// easyTable.Add("1.3.6.1.2.1.1.1.0", "", SNMPValueType.Null);
		/// </code>
		/// </example>
		public void Add(string OID, string value, SNMPValueType valueType)
		{
			checkRequest();
			if (OID == null)
			{
				throw new ArgumentNullException("OID");
			}
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			lock (this)
			{
				this.changeCount++;
				VarBind newBind = new VarBind(new TLV(OID, SNMPValueType.ObjectIdentifier), new TLV(value, valueType));
				_request.PDU.VarBinds.Add(newBind);
			}
		}

		/// <summary>
		/// This method allows manual enumeration over the collection.
		/// <note>
		/// This method allows old-style enumeration over the object which also allows for the use of the
		/// 'foreach' construct.
		/// </note>
		/// </summary>
		public OIDIndexer GetEnumerator()
		{
			return new OIDIndexer(this);
		}

		/// <summary>
		/// Sets the internal request object for this COIDs object.
		/// </summary>
		internal void SetInnerRequest(Request request)
		{
			lock (this)
			{
				// Changes the backing list without bumping changeCount, so indexers that are
				// already open do not see the switch.
				_request = request;
			}
		}
	}
}
