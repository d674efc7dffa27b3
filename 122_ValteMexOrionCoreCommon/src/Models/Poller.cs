using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// Поллер пока называется очень общо, однако его предполагается использовать только для
	/// данных статистики, он служит для выражения намерения сохранять данные по некоторым
	/// сетевым объектам. В теории могут существовать и другие типы поллеров, но официально
	/// поддерживаются только статистические
	/// </summary>
	[Serializable]
    [DataContract(Name = "Poller", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Obsolete("Please start using ValteMex.Orion.Core.Common.Models.PollerAssigment instead")]
    public class Poller : IGetIdentifier<int>
	{
		/// <summary>
		/// Database unique PollerID, though sometimes it is just 0
		/// </summary>
        [DataMember(Name = "pollerID", Order = 1)]
		private int pollerID;

		/// <summary>
		/// This could have one of these values: N (like NodeInformation), I (like Interface), V (like Volume),
		/// or any other obscure string which is defined by user or in a module
		/// </summary>
        [DataMember(Name = "PollerType")]
		private string pollerType;

        /// <summary>
        /// Defines either Node, Volume or Interface ID. It is same for all module implementations (ex. for UnDP)
        /// </summary>
        [DataMember(Name = "NetObject")]
        private string netObject;

		/// <summary>
		/// Network object identifier (NodeID, Interface.DbID or Volume.DbID). What it is, is defined by the poller type.
		/// NodeID
		/// </summary>
        [DataMember(Name = "NetObjectID")]
		private int netObjectId;

		/// <summary>
		/// This defines whether the poller was/is active (should have saved data by now) or disabled (does not save data)
		/// </summary>
        [DataMember(Name = "Enabled")]
        private bool enabled = true;

        /// <summary>
		/// Database unique PollerID, though sometimes it is just 0
		/// </summary>
		public int PollerID
		{
			get { return pollerID; }
			set { pollerID = value; }
		}

		/// <summary>
		/// This could have one of these values: N (like NodeInformation), I (like Interface), V (like Volume),
		/// or any other obscure string which is defined by user or in a module
		/// </summary>
		public string PollerType
		{
			get { return pollerType; }
			set { pollerType = value; }
		}

		/// <summary>
		/// Defines either Node, Volume or Interface ID. It is same for all module implementations (ex. for UnDP)
		/// </summary>
		public string NetObject
		{
			get { return netObject; }
			set { netObject = value; }
		}

		/// <summary>
		/// Network object identifier (NodeID, Interface.DbID or Volume.DbID). What it is, is defined by the poller type.
		/// NodeID
		/// </summary>
		public int NetObjectID
		{
			get { return netObjectId; }
			set { netObjectId = value; }
		}

		/// <summary>
		/// This defines whether the poller was/is active (should have saved data by now) or disabled (does not save data)
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

        /// <summary>
        /// Returns pollerID as is. Because it can be 0, several pollers may report the same ID.
        /// </summary>
        public int ID
        {
            get
            {
                return pollerID;
            }
        }

        #region ToString() override

        /// <summary>
        /// Builds a multi-line dump. The header "Poller:" sits on its own line, and there is no
        /// newline after Enabled.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder _sb = new System.Text.StringBuilder("Poller:");
            _sb.AppendLine();
            _sb.AppendFormat("PollerID:{0}", this.pollerID);
            _sb.AppendLine();
            // The string fields are quoted so that null or empty values remain visible as ''.
            _sb.AppendFormat("PollerType:'{0}'", this.pollerType);
            _sb.AppendLine();
            _sb.AppendFormat("NetObject:'{0}'", this.netObject);
            _sb.AppendLine();
            _sb.AppendFormat("NetObjectId:{0}", this.netObjectId);
            _sb.AppendLine();
            _sb.AppendFormat("Enabled:{0}", this.enabled);

            return _sb.ToString();
        }

        #endregion
    }

    /// <summary>
    /// Entries are keyed by PollerID, as the bulk Add below shows.
    /// </summary>
    [DataContract(Name = "PollerAssignments", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class PollerAssignments : Collection<int, PollerAssignment>
    {
        /// <summary>
        /// This part could be considered as an optimization, though this part is like a SQL query and has been designed
        /// as a subject of compromise for simplicity
        /// </summary>
        /// <param name="pollerType">Poller type, ex. 'N' = Node Information</param>
        /// <returns>True, if there is a Poller of this type</returns>
        public bool ContainsPollerType(string pollerType)
        {
            // This is a linear scan that stops at the first match.
            foreach (var _poller in this._values.Values)
            {
                // The == operator on strings is ordinal and case-sensitive, so 'n' does not match
                // 'N'. Unlike FindByNetObject, there is no case folding here.
                if (_poller.PollerType == pollerType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets collection of <see cref="Poller"/>s for the given net object.
        /// </summary>
        /// <param name="netObjectId">Network object id as in <see cref="NetworkObject.ID"/>.</param>
        /// <returns>Pollers defined for the given net object. Empty collection if there are no pollers.</returns>
        public PollerAssignments FindByNetObject(string netObjectId)
        {
            // Returns a new collection. It is empty when nothing matches, never null, and this
            // collection is left unchanged.
            PollerAssignments _foundPollers = new PollerAssignments();

            foreach (PollerAssignment _poller in this._values.Values)
            {
                // The net object identifier is composed per assignment and compared while ignoring
                // case, so "n:5" and "N:5" are treated as equal.
                if (_poller.ComposeNetObjectIdentifier().Equals(netObjectId, StringComparison.InvariantCultureIgnoreCase))
                {
                    _foundPollers.Add(_poller);
                }
            }

            return _foundPollers;
        }

        /// <summary>
        /// Bulk adding of poller assignments.
        /// </summary>
        public void Add(System.Collections.Generic.IEnumerable<Models.PollerAssignment> pollers)
        {
            // Each assignment is added under its own PollerID key. Items are added in the order
            // the sequence yields them.
            foreach (PollerAssignment _pollerAssignment in pollers)
            {
                Add(_pollerAssignment.PollerID, _pollerAssignment);
            }
        }
    }

    /// <summary>
	/// Collection of 'Pollers'
	/// </summary>
    [Obsolete("Start using ICollection<ValteMex.Orion.Core.Common.Models.PollerAssignment>")]
    [DataContract(Name = "Pollers", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class Pollers : Collection<int, Poller>
    {
        /// <summary>
        /// This part could be considered as an optimization, though this part is like a SQL query and has been designed
        /// as a subject of compromise for simplicity
        /// </summary>
        /// <param name="pollerType">Poller type, ex. 'N' = Node Information</param>
        /// <returns>True, if there is a Poller of this type</returns>
        public bool ContainsPollerType(string pollerType)
        {
            // This is a linear scan that stops at the first match. The type comparison is ordinal
            // and case-sensitive.
            foreach (var _poller in this._values.Values)
            {
                if (_poller.PollerType == pollerType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets collection of <see cref="Poller"/>s for the given net object.
        /// </summary>
        /// <param name="netObjectId">Network object id as in <see cref="NetworkObject.ID"/>.</param>
        /// <returns>Pollers defined for the given net object. Empty collection if there are no pollers.</returns>
        public Pollers FindByNetObject(string netObjectId)
        {
            // Returns a new collection. It is empty when nothing matches and never null.
            Pollers _foundPollers = new Pollers();

            foreach (Poller _poller in this._values.Values)
            {
                // The stored NetObject string is compared to the argument while ignoring case.
                if (_poller.NetObject.Equals(netObjectId, StringComparison.InvariantCultureIgnoreCase))
                {
                    _foundPollers.Add(_poller);
                }
            }

            return _foundPollers;
        }
    }
}
