/*
 * Holds one IP address of a node and keeps a GUID form of it in step. Setting IpAddress recomputes
 * _ipAddressGUID through CommonHelper.IPtoSqlGuid, and IPAddressGUID exposes that field as a
 * SqlGuid. IpAddressType is worked out on each read by parsing the stored string.
 */
using System;
using System.Data.SqlTypes;
using System.Net.Sockets;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[Serializable]
	public class NodeIPAddresses
	{
		[DataMember(Name = "IPAddress", Order = 1)]
		private string ipAddress = string.Empty;

		[DataMember(Name = "IPAddressGUID")]
		internal Guid? _ipAddressGUID;

		[DataMember(Name = "IFIndex")]
		private int? _interfaceIndex;

		public int NodeID { get; set; }

		[DataMember(Name = "SubnetMask")]
		public string SubnetMask { get; set; }

		[NetworkObjectDisplayAttribute(Caption = "IP Address")]
		public string IpAddress
		{
			get { return ipAddress; }
			set
			{
				if (value == null)
				{
					_ipAddressGUID = null;
				}
				else
				{
					// When the helper cannot convert the text it returns a null SqlGuid, and the
					// GUID is then cleared rather than left holding the previous address.
					var ipSqlGuid = CommonHelper.IPtoSqlGuid(value);
					if (!ipSqlGuid.IsNull)
					{
						_ipAddressGUID = ipSqlGuid.Value;
					}
					else
					{
						_ipAddressGUID = null;
					}
				}

				// The string is stored whatever the conversion result was. Setting IPAddressGUID
				// later changes only the GUID and never this string.
				ipAddress = value;
			}
		}

		public SqlGuid IPAddressGUID
		{
			get { return _ipAddressGUID.HasValue ? new SqlGuid(_ipAddressGUID.Value) : SqlGuid.Null; }
			set
			{
				_ipAddressGUID = value.IsNull ? null : value.Value;
			}
		}

		[NetworkObjectDisplayAttribute(Caption = "IP Address Type")]
		[DataMember(Name = "IPAddressType", Order = 1)]
		public AddressFamily IpAddressType
		{
			get
			{
				// Null, empty or unparsable text falls through to InterNetwork (IPv4). The empty
				// private setter discards any value assigned to it.
				if (System.Net.IPAddress.TryParse(ipAddress, out var ip)) return ip.AddressFamily;
				return AddressFamily.InterNetwork;
			}
			// ReSharper disable once ValueParameterNotUsed
			private set { }
		}

		[NetworkObjectDisplayAttribute(Caption = "Interface Index")]
		[DataMember(Name = "IFIndex", Order = 1)]
		public int? InterfaceIndex { get { return _interfaceIndex; } set { _interfaceIndex = value; } }

		public bool ShouldSerializeInterfaceIndex()
		{
			return _interfaceIndex.HasValue;
		}
	}
}
