/*
 * Keeps a node's IP address as text and, on every assignment, also as a GUID form that
 * IPAddressIPv6 exposes as a SqlGuid.
 */
using System;
using System.Data.SqlTypes;

namespace ValteMex.Orion.Core.Common.Models
{
    public class ShadowNode
    {
        /// <summary>
        /// This is null until IpAddress is first assigned, so IPAddressIPv6 returns SqlGuid.Null
        /// until then; after any assignment it holds a value, which is Guid.Empty when conversion
        /// fails.
        /// </summary>
        private Guid? _ipAddressIPv6;

        public int ID { get; set; }

        private string _ipAddress = String.Empty;
        public string IpAddress
        {
            get { return _ipAddress; }
            set
            {
                // A null address stores Guid.Empty rather than null, so IPAddressIPv6 then returns
                // an empty GUID that is not SqlGuid.Null.
                if (value == null)
                {
                    _ipAddressIPv6 = Guid.Empty;
                }
                else
                {
                    var ipAddress = CommonHelper.IPtoSqlGuid(value);
                    if (!ipAddress.IsNull)
                    {
                        _ipAddressIPv6 = ipAddress.Value;
                    }
                    else
                    {
                        _ipAddressIPv6 = Guid.Empty;
                    }
                }

                _ipAddress = value;
            }
        }

        public string MacAddress { get; set; }

        public string NodeName { get; set; }

        public SqlGuid IPAddressIPv6
        {
            get
            {
                return _ipAddressIPv6.HasValue
                           ? new SqlGuid(_ipAddressIPv6.Value)
                           : SqlGuid.Null;
            }
        }
    }
}
