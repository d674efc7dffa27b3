/*
 * Loads node-role priorities, keyed by numeric weight, once from a Roles.cfg file, and offers
 * SortRoles to reorder a role list by ascending weight. The static constructor fills PriorityList
 * before first use. If the file cannot be read, the list stays empty and SortRoles then returns
 * empty lists.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using ValteMex.NTM.Common.Enums;

#endregion

namespace ValteMex.NTM.Common
{
    public static class NodeRolesPriorityManager
    {
        public static SortedList<int, NodeRole> PriorityList { get; private set; }

        static NodeRolesPriorityManager()
        {
            var roles = new XmlDocument();
            PriorityList = new SortedList<int, NodeRole>();

            try
            {
                // The fallback is a relative path, which is resolved against the current working
                // directory.
                if (File.Exists(ConfigsLocationHolder.RoleConfigFilePath))
                    roles.Load(ConfigsLocationHolder.RoleConfigFilePath);
                else
                    roles.Load("Roles.cfg");

                PriorityList = GetPriorities(roles);
            }
            catch (Exception e)
            {
                // Only file, XML and null-reference errors are swallowed. Any other error, such as
                // a non-numeric weight, escapes the static constructor and makes the type
                // unusable.
                if (!(e is IOException || e is XmlException || e is NullReferenceException))
                {
                    throw;
                }
            }
        }

        private static SortedList<int, NodeRole> GetPriorities(XmlDocument doc)
        {
            var rolesList = new SortedList<int, NodeRole>();
            var nodes = doc.SelectNodes("//role");
            if (nodes != null)
            {
                foreach (XmlNode role in nodes)
                {
                    // A role missing its weight or name attribute throws NullReferenceException,
                    // which stops parsing and leaves the whole list empty.
                    var weight = int.Parse(role.Attributes["weight"].Value);
                    try
                    {
                        // A name that is not a NodeRole member is skipped. So is a second role
                        // with a weight already in use, because SortedList.Add rejects duplicate
                        // keys.
                        var item = (NodeRole)Enum.Parse(typeof(NodeRole), role.Attributes["name"].Value);
                        rolesList.Add(weight, item);
                    }
                    catch (ArgumentException)
                    {
                        
                    }
                }
            }
            return rolesList;
        }

        public static List<NodeRole> SortRoles(this List<NodeRole> roles)
        {
              if (roles == null)
                  return null;

            var sortedRoles = new List<NodeRole>();
            // Example: priorities {1: Shadow, 5: NetworkSegment} with input [NetworkSegment,
            // Shadow, Shadow] give [Shadow, NetworkSegment]. Roles without a priority are dropped
            // and duplicates collapse to one.
            for (int i = 0; i < PriorityList.Count; i++)
            {
                if (roles.Contains(PriorityList.Values[i]))
                {
                    sortedRoles.Add(PriorityList.Values[i]);
                }
            }
            return sortedRoles;
        }
    }
}
