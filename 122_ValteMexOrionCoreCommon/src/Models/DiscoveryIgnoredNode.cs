/*
 * Models a node excluded from discovery, together with its ignored interfaces, ignored volumes and
 * a discovery result, as a serializable class. Every property except IsSelected has a private
 * setter. The main constructor starts both lists empty and the result as a new
 * DiscoveryResultBase. The copy constructor copies the row fields and the NodeResult reference but
 * not the lists. Clone hands the whole object to ObjectHelper.CreateClone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Common.Utility;
using ValteMex.Orion.Core.Models.Discovery;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    public class DiscoveryIgnoredNode
    {
        #region Node

        [DataMember]
        public int ID { get; private set; }

        [DataMember]
        public int EngineID { get; private set; }

        [DataMember]
        public string IPAddress { get; private set; }

        [DataMember]
        public string Caption { get; private set; }

        [DataMember]
        public bool IsIgnored { get; private set; }
        
        [DataMember]
        public DateTime DateAdded { get; private set; }
        #endregion

        [DataMember]
        public List<DiscoveryIgnoredInterface> IgnoredInterfaces { get; private set; }

        [DataMember]
        public List<DiscoveryIgnoredVolume> IgnoredVolumes { get; private set; }

        [DataMember]
        public DiscoveryResultBase NodeResult { get; private set; }

        /// <summary>
        /// The only property callers can change after construction.
        /// </summary>
        [DataMember]
        public bool IsSelected { get; set; }

        /// <summary>
        /// Leaves every property at its default value, so the lists and NodeResult are null.
        /// </summary>
        private DiscoveryIgnoredNode()
        {
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="id">Row ID</param>
        /// <param name="engineID">Engine ID</param>
        /// <param name="ipAddress">Node's primary IP Address</param>
        /// <param name="caption">Node's caption</param>
        /// <param name="isIgnored">Flag indicating if the row is ignored.</param>
        /// <param name="dateAdded">Date the row was added.</param>
        public DiscoveryIgnoredNode(int id, int engineID, string ipAddress, string caption, bool isIgnored, DateTime dateAdded)
        {
            ID = id;
            EngineID = engineID;
            IPAddress = ipAddress;
            Caption = caption;
            IsIgnored = isIgnored;
            DateAdded = dateAdded;
            IgnoredInterfaces = new List<DiscoveryIgnoredInterface>();
            IgnoredVolumes = new List<DiscoveryIgnoredVolume>();
            NodeResult = new DiscoveryResultBase();
        }

        /// <summary>
        /// IgnoredInterfaces and IgnoredVolumes stay null here. NodeResult is the same object as in
        /// the source node, so a change made through either node is seen by both.
        /// </summary>
        public DiscoveryIgnoredNode(DiscoveryIgnoredNode node)
        {
            ID = node.ID;
            EngineID = node.EngineID;
            IPAddress = node.IPAddress;
            Caption = node.Caption;
            IsIgnored = node.IsIgnored;
            DateAdded = node.DateAdded;

            NodeResult = node.NodeResult;
        }

        /// <summary>
        /// Creates deep copy of itself.
        /// </summary>
        /// <returns>Deep copy of self.</returns>
        public DiscoveryIgnoredNode Clone()
        {
            return (DiscoveryIgnoredNode)ObjectHelper.CreateClone(this);
        }

        public override string ToString()
        {
            // Caption and ID are left out, so two nodes with the same address print the same text.
            return string.Format("IPAddress={0}", IPAddress);
        }
    }
}
