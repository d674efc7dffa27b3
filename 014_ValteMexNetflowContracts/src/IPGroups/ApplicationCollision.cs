/*
 * Data-contract record of a clash between an application's port, protocol and direction and an IP
 * group. It also carries flags for auto-resolution and for a changed group. Equality compares all
 * nine members. The hash code mixes the same members, so equal objects hash alike.
 */
using ValteMex.Netflow.Contracts.Applications;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ValteMex.Netflow.Contracts.IPGroups
{
    [Serializable]
    [DataContract(Name = "ApplicationCollision", Namespace = "http://schemas.valtemex.com/2008/NTA")]
    public class ApplicationCollision : IEquatable<ApplicationCollision>
    {
        /// <summary>
        /// The Order values fix the element order in serialized output, so changing them changes
        /// the wire format.
        /// </summary>
        [DataMember(Order = 1)]
        public int ApplicationId { get; set; }

        [DataMember(Order = 2)]
        public string ApplicationName { get; set; }

        [DataMember(Order = 3)]
        public ApplicationProperties.ApplicationProtocol ApplicationProtocol { get; set; }

        [DataMember(Order = 4)]
        public ApplicationProperties.ConditionDirection ApplicationDirection { get; set; }

        [DataMember(Order = 5)]
        public int ApplicationPort { get; set; }

        [DataMember(Order = 6)]
        public int IpGroupId { get; set; }

        [DataMember(Order = 7)]
        public string IpGroupName { get; set; }
        
        [DataMember(Order = 8)]
        public bool IsAutoResolveVictim { get; set; }
        
        [DataMember(Order = 9)]
        public bool HasChangedIpGroup { get; set; }


        public override bool Equals(object obj)
        {
            // The pattern match rejects null and other types before the typed comparison runs.
            return obj is ApplicationCollision info && Equals(info);
        }

        public bool Equals(ApplicationCollision other)
        {
            // ApplicationName is compared with invariant-culture rules, while IpGroupName uses
            // ordinal equality through ==.
            return !(other is null)
                   && ApplicationId == other.ApplicationId
                   && string.Equals(ApplicationName, other.ApplicationName, StringComparison.InvariantCulture)
                   && ApplicationProtocol == other.ApplicationProtocol
                   && ApplicationDirection == other.ApplicationDirection
                   && ApplicationPort == other.ApplicationPort
                   && IpGroupId == other.IpGroupId
                   && IpGroupName == other.IpGroupName
                   && IsAutoResolveVictim == other.IsAutoResolveVictim
                   && HasChangedIpGroup == other.HasChangedIpGroup;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Each step multiplies by 397 and XORs in the next member, wrapping on overflow;
                // e.g. ApplicationId 1, a null name and protocol TCP give 397, then 157609 XOR 1,
                // which is 157608.
                int hashCode = ApplicationId;
                // A null string contributes 0, consistent with Equals treating two nulls as equal.
                hashCode = (hashCode * 397) ^ (ApplicationName != null ? StringComparer.InvariantCulture.GetHashCode(ApplicationName) : 0);
                hashCode = (hashCode * 397) ^ (int) ApplicationProtocol;
                hashCode = (hashCode * 397) ^ (int) ApplicationDirection;
                hashCode = (hashCode * 397) ^ ApplicationPort;
                hashCode = (hashCode * 397) ^ IpGroupId;
                hashCode = (hashCode * 397) ^ (IpGroupName != null ? StringComparer.InvariantCulture.GetHashCode(IpGroupName) : 0);
                // A bool hashes to 1 for true and 0 for false.
                hashCode = (hashCode * 397) ^ IsAutoResolveVictim.GetHashCode();
                hashCode = (hashCode * 397) ^ HasChangedIpGroup.GetHashCode();
                return hashCode;
            }
        }
        
    }
}
