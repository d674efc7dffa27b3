/*
 * Describes one pool member by host name, member type and network interfaces, and compares members
 * by those values. The constructor rejects null arguments and passes the interfaces through the
 * InterfacesInfo setter, which copies them into a private array and calls EnsurePrimaryInterface
 * on it. PrimaryIPAddress is derived from that array on each read. Equality treats interfaces as
 * an unordered set of equal count, while the hash uses only the host name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;

namespace ValteMex.HighAvailability.Contract.Model
{
    [DataContract(Namespace = "http://ValteMex.HighAvailability.Contract.Model.Pool")]
    [Serializable]
    public class PoolMemberInfo
    {
        private InterfaceInfo[] _interfacesInfo;

        public PoolMemberInfo(string hostName, string memberType, IEnumerable<InterfaceInfo> interfacesInfo)
        {
            if (hostName == null) throw new ArgumentNullException(nameof(hostName));
            if (memberType == null) throw new ArgumentNullException(nameof(memberType));
            if (interfacesInfo == null) throw new ArgumentNullException(nameof(interfacesInfo));

            HostName = hostName;
            MemberType = memberType;
            // Assigning through the property rather than the field applies the setter's null
            // check, copy and primary-interface step.
            InterfacesInfo = interfacesInfo;
        }

        [DataMember]
        public string MemberType { get; internal set; }

        [DataMember]
        public string HostName { get; private set; }

        [DataMember]
        public IEnumerable<InterfaceInfo> InterfacesInfo
        {
            get => _interfacesInfo;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                // ToArray takes a copy, so later changes to the caller's collection do not reach
                // this member.
                _interfacesInfo = value.ToArray();
                _interfacesInfo.EnsurePrimaryInterface();
            }
        }

        /// <summary>
        /// Computed on every read; null when no interface is marked Primary.
        /// </summary>
        public IPAddress PrimaryIPAddress => GetPrimaryIPAddress(InterfacesInfo);

        public string UserFriendlyId => $"{HostName}-{MemberType}";

        public override string ToString()
        {
            return $"PoolMemberInfo {{ HostName: '{HostName}', MemberType: '{MemberType}', InterfacesInfo: [{string.Join(", ", InterfacesInfo ?? Enumerable.Empty<InterfaceInfo>())}] }}";
        }

        public bool Equals(PoolMemberInfo pMemberInfo)
        {
            if (pMemberInfo == null || HostName != pMemberInfo.HostName || MemberType != pMemberInfo.MemberType)
                return false;

            if (InterfacesInfo == null && pMemberInfo.InterfacesInfo != null)
                return false;

            if (InterfacesInfo != null && pMemberInfo.InterfacesInfo != null)
            {
                // The count check guards the All/Any test below, which on its own would accept a
                // longer list on the other side; for example [A, B] against [B, A] passes both
                // checks and is equal.
                if (InterfacesInfo.Count() != pMemberInfo.InterfacesInfo.Count())
                    return false;

                return InterfacesInfo.All(interfaceInfo => pMemberInfo.InterfacesInfo.Any(item => item.Equals(interfaceInfo)));
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            if (obj == null)
                return false;
            if (GetType() != obj.GetType())
                return false;
            return Equals((PoolMemberInfo) obj);
        }

        public override int GetHashCode()
        {
            // Only the host name feeds the hash, which stays consistent with Equals because
            // members that compare equal must share a host name.
            return HostName?.GetHashCode() ?? 0;
        }

        private static IPAddress GetPrimaryIPAddress(IEnumerable<InterfaceInfo> interfacesInfo)
        {
            if (interfacesInfo == null)
            {
                return null;
            }

            // If more than one interface is Primary, the first in array order wins.
            var primaryInterface = interfacesInfo.FirstOrDefault(i => i.InterfaceType == InterfaceTypeEnum.Primary);
            var primaryIPAddress = primaryInterface?.IPAddress;

            return primaryIPAddress;
        }
    }
}
