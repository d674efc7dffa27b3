/*
 * Holds the six SNMPv3 security-parameter TLVs and encodes them as an OCTET STRING that wraps a
 * SEQUENCE of those TLVs. Encode must run first: it encodes each TLV, works out the inner and
 * outer lengths and sets Encoded and EncodedLen. GetEncodedData and AppendEncodedData throw
 * InvalidOperationException until then, and they write the headers from the lengths that Encode
 * saved. The copy constructor carries over the saved lengths and the encoded state, so a copy can
 * be appended without calling Encode again.
 */
using System;

namespace ValteMex.Net.SNMP
{
	internal class CSecurityParameters
	{
		// Private Members
		#region { Private Members Regiion }

		private int _lenOfEncodedTLVs;
		private int _structureLen;
		private int _totalLen;
		#endregion

		// Public Properties
		#region { Public Properties Region }

		public TLV AuthEngineID { get; set; }

		public TLV AuthEngineBoots { get; set; }

		public TLV AuthEngineTime { get; set; }

		public TLV UserName { get; set; }

		public TLV AuthParams { get; set; }

		public TLV PrivacyParams { get; set; }

		public int EncodedLen { get; set; }

		public bool Encoded { get; set; }
		public ByteBuffer Buffer { get; set; }
		#endregion

		public CSecurityParameters()
		{
			// Engine ID, user name and both parameter strings start empty, and boots and time
			// start at zero.
			AuthEngineID = new TLV( "", SNMPValueType.SNMPOctetString );
			AuthEngineBoots = new TLV( "0", SNMPValueType.SNMPInteger );
			AuthEngineTime = new TLV( "0", SNMPValueType.SNMPInteger );
			UserName = new TLV( "", SNMPValueType.SNMPOctetString );
			AuthParams = new TLV( "", SNMPValueType.SNMPOctetString );
			PrivacyParams = new TLV( "", SNMPValueType.SNMPOctetString );
		}

		// Copy constructor
		public CSecurityParameters(CSecurityParameters sec)
		{
			AuthEngineID = sec.AuthEngineID;
			AuthEngineBoots = sec.AuthEngineBoots;
			AuthEngineTime = sec.AuthEngineTime;
			UserName = sec.UserName;
			AuthParams = sec.AuthParams;
			PrivacyParams = sec.PrivacyParams;
			EncodedLen = sec.EncodedLen;
			Encoded = sec.Encoded;
			_lenOfEncodedTLVs = sec._lenOfEncodedTLVs;
			_structureLen = sec._structureLen;
			_totalLen = sec._totalLen;
			// Only Buffer is duplicated, through the ByteBuffer copy constructor, and it stays
			// null when the source has none.
			if (sec.Buffer != null)
			{
				Buffer = new ByteBuffer(sec.Buffer);
			}
		}

		// Public Methods
		#region { Public Methods Region }

		// encode
		public int Encode()
		{
			_lenOfEncodedTLVs = 0;
			_lenOfEncodedTLVs += AuthEngineID.EncodeTLV();
			_lenOfEncodedTLVs += AuthEngineBoots.EncodeTLV();
			_lenOfEncodedTLVs += AuthEngineTime.EncodeTLV();
			_lenOfEncodedTLVs += UserName.EncodeTLV();
			_lenOfEncodedTLVs += AuthParams.EncodeTLV();
			_lenOfEncodedTLVs += PrivacyParams.EncodeTLV();

			// The structure length is a tag byte, the bytes of its length field and the content.
			// For example, if the TLVs total 40 bytes and each length field takes one byte, the
			// structure is 42 bytes and the total is 44.
			_structureLen = 1 + SNMPUtility.BytesToEncodeLen( _lenOfEncodedTLVs ) + _lenOfEncodedTLVs;
			_totalLen = 1 + SNMPUtility.BytesToEncodeLen( _structureLen ) + _structureLen;

			Encoded = true;

			EncodedLen = _totalLen;

			return( EncodedLen );
		}

		// return whole block of encoded data
		public ByteBuffer GetEncodedData()
		{
			// Check for object encoded
			if ((EncodedLen == 0) || (Encoded == false))
			{
				throw new InvalidOperationException();
			}

			// allocate output buffer
			ByteBuffer outBuf = new ByteBuffer( EncodedLen );
			if (outBuf == null)
			{
				throw new OutOfMemoryException();
			}

			// do encoding
			AppendEncodedData( ref outBuf );

			return( outBuf );
		}

		// append the encoded block of data to the buffer
		public int AppendEncodedData(ref ByteBuffer buf)
		{
			if (buf == null)
			{
				throw new ArgumentNullException();
			}
			// The starting DataSize is saved so the return value counts only the bytes this call
			// appends, even when buf already holds data.
			int offset = buf.DataSize;

			// check for object encoded
			if ((EncodedLen == 0) || (Encoded == false))
			{
				throw new InvalidOperationException();
			}

			// encode: OCTET STRING wrapping a SEQUENCE of the security parameter TLVs
			buf.AppendToBuffer( (byte)SNMPValueType.SNMPOctetString );
			// The encoded length of the SEQUENCE follows the outer tag, so the TLVs must be
			// encoded before these headers are written.
			buf.AppendToBuffer( SNMPUtility.EncodeLen( _structureLen ), 0 );

			buf.AppendToBuffer( (byte)SNMPValueType.SNMPSequence );  // CSecurityParameters tag
			buf.AppendToBuffer( SNMPUtility.EncodeLen( _lenOfEncodedTLVs ), 0 );

			// encode each tlv
			AuthEngineID.AppendEncodedData( ref buf );
			AuthEngineBoots.AppendEncodedData( ref buf );
			AuthEngineTime.AppendEncodedData( ref buf );
			UserName.AppendEncodedData( ref buf );
			AuthParams.AppendEncodedData( ref buf );
			PrivacyParams.AppendEncodedData( ref buf );

			// Matches EncodedLen when the TLVs have not changed since Encode.
			return( buf.DataSize - offset );
		}
		#endregion
	}
}
