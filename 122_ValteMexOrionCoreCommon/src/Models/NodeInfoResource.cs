/*
 * Describes a polled network node whose text properties travel by data-contract serialization, and
 * rewrites or derives some of them when they are read. MachineType returns the stored label, but
 * for nodes whose object ID starts with a fixed prefix it replaces "Windows NT" with a release
 * name chosen from Description. IOSImage and IOSVersion are worked out from SysObjectId and
 * Description through NodeDetailHelper. The data members are the backing fields, so serialization
 * writes the stored values and not the derived ones.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [DataContract(Name = "ResourceInterface", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class NodeInfoResource : Resource
    {
        public NodeInfoResource()
        {
        }

        /// <summary>
        /// Each data member starts as an empty string and they all share Order 1, so they are
        /// ordered among themselves alphabetically by contract name.
        /// </summary>
        [DataMember(Name = "SysObjectID", Order = 1)] private string _SysObjectId = string.Empty;
        public string SysObjectId { get { return _SysObjectId; } set { _SysObjectId = value; } }

        [DataMember(Name = "Vendor", Order = 1)] private string _Vendor = string.Empty;
        public string Vendor { get { return _Vendor; } set { _Vendor = value; } }

        [DataMember(Name = "Description", Order = 1)] private string _Description = string.Empty;
        public string Description { get { return _Description; } set { _Description = value; } }

        [DataMember(Name = "SysLocation", Order = 1)] private string _SysLocation = string.Empty;
        public string SysLocation { get { return _SysLocation; } set { _SysLocation = value; } }

        [DataMember(Name = "SysName", Order = 1)] private string _SysName = string.Empty;
        public string SysName { get { return _SysName; } set { _SysName = value; } }

        [DataMember(Name = "SysContact", Order = 1)] private string _SysContact = string.Empty;
        public string SysContact { get { return _SysContact; } set { _SysContact = value; } }

        [DataMember(Name = "MachineType", Order = 1)] private string _MachineType = string.Empty;
        public string MachineType
        {
            get
            {
                // The stored label is returned unchanged when no rule matches or when it does not
                // contain "Windows NT".
                var retVal = _MachineType;

                // The rules apply only when both values are set and the object ID starts with the
                // fixed prefix, and the first Description test that matches wins.
                if (!string.IsNullOrEmpty(SysObjectId) && !string.IsNullOrEmpty(Description) && SysObjectId.StartsWith("1.3.6.1.4.1.311."))
                {
                    if (Description.Contains("Version 5.1"))
                    {
                        retVal = retVal.Replace("Windows NT", "Windows XP");
                    }
                    else if (Description.Contains("Version 5.2"))
                    {
                        retVal = retVal.Replace("Windows NT", "Windows 2003");
                    }
                    else if (Description.Contains("Windows 2000"))
                    {
                        retVal = retVal.Replace("Windows NT", "Windows 2000");
                    }
                    else if (Description.Contains("Version 6.0"))
                    {
                        // The longer prefix picks the first name of each pair and any other ID
                        // picks the second; e.g. "Version 6.1" with the longer prefix gives the
                        // first name.
                        retVal = retVal.Replace("Windows NT", SysObjectId.StartsWith("1.3.6.1.4.1.311.1.1.3.1.1") ? "Windows Vista" : "Windows 2008");
                    }
                    else if (Description.Contains("Version 6.1"))
                    {
                        retVal = retVal.Replace("Windows NT", SysObjectId.StartsWith("1.3.6.1.4.1.311.1.1.3.1.1") ? "Windows 7" : "Windows 2008 R2");
                    }
                    else if (Description.Contains("Version 6.2"))
                    {
                        retVal = retVal.Replace("Windows NT", SysObjectId.StartsWith("1.3.6.1.4.1.311.1.1.3.1.1") ? "Windows 8" : "Windows Server 2012");
                    }
                    else if (Description.Contains("Version 6.3"))
                    {
                        retVal = retVal.Replace("Windows NT", SysObjectId.StartsWith("1.3.6.1.4.1.311.1.1.3.1.1") ? "Windows 8.1" : "Windows Server 2012 R2");
                    }
                    else if (Description.Contains("Version 10.0"))
                    {
                        retVal = retVal.Replace("Windows NT", SysObjectId.StartsWith("1.3.6.1.4.1.311.1.1.3.1.1") ? "Windows 10" : "Windows Server 2016");
                    }
                }

                return retVal;
            }

            set { _MachineType = value; }
        }

        /// <summary>
        /// This is not a data member, so it is computed again on every read and is never
        /// serialized.
        /// </summary>
        public string IOSImage
        {
            get
            {
                return NodeDetailHelper.GetIOSImage(SysObjectId, Description);
            }
        }

        [DataMember(Name = "IOSVersion", Order = 1)] private string _IOSVersion = string.Empty;
        public string IOSVersion
        {
            get
            {
                // An empty object ID gives an empty string whatever value is stored.
                if (string.IsNullOrEmpty(SysObjectId))
                    return string.Empty;
                // Only IDs under this prefix return the stored, serialized value; every other ID
                // gets the value from the helper.
                if (SysObjectId.StartsWith("1.3.6.1.4.1.6876."))
                    return _IOSVersion;
                return NodeDetailHelper.GetIOSVersion(SysObjectId, Description);
            }
            set { _IOSVersion = value; }
        }
    }
}
