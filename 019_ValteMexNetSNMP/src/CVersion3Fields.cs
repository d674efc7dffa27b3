namespace ValteMex.Net.SNMP
{
	/// <summary>
	/// SNMPv3 message header fields, with the security parameters kept beside them.
	/// </summary>
	internal class CVersion3Fields
	{
		private static readonly decimal _decimalMsgMaxSize = SNMPManager.GetDefaultMaximumReceiveBufferSize();
		public static readonly string MsgMaxSize = _decimalMsgMaxSize.ToString();

		// Public Properties
		#region { Public Properties Region }

		public TLV MsgID { get; }

		public TLV MaxSize { get; }

		public TLV Flags { get; }

		public TLV SecurityModel { get; }

		public CSecurityParameters SecParms { get; }

		public TLV ContextEngineID { get; }

		public TLV ContextName { get; }
		#endregion

		public CVersion3Fields()
		{
			MsgID = new TLV("0", SNMPValueType.SNMPInteger);
			MaxSize = new TLV(MsgMaxSize, SNMPValueType.SNMPInteger);
			Flags = new TLV("0", SNMPValueType.SNMPOctetString);
			// Security model 3 is the user-based security model.
			SecurityModel = new TLV("3", SNMPValueType.SNMPInteger);
			ContextEngineID = new TLV("", SNMPValueType.SNMPOctetString);
			ContextName = new TLV("", SNMPValueType.SNMPOctetString);
			SecParms = new CSecurityParameters();
		}

		public CVersion3Fields(CVersion3Fields req)
		{
			MsgID = new TLV(req.MsgID);

			//Try to set the MaxSize to same as what request has, but if the request MaxSize is less
			//than the current default, then the default wins. The library does not allow smaller MaxSize
			MaxSize = (req.MaxSize.GetNumberOrStringValue(_decimalMsgMaxSize) < _decimalMsgMaxSize)
				? new TLV(MsgMaxSize, SNMPValueType.SNMPInteger)
				: new TLV(req.MaxSize);
			Flags = new TLV(req.Flags);
			SecurityModel = new TLV(req.SecurityModel);
			ContextEngineID = new TLV(req.ContextEngineID);
			ContextName = new TLV(req.ContextName);
			// The TLV fields are cloned, but CSecurityParameters itself shares its TLVs with the
			// source.
			SecParms = new CSecurityParameters(req.SecParms);
		}
	}
}
