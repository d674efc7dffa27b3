using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// Orion Web View object
    /// </summary>
    [Serializable]
    [DataContract(Name="View", Namespace="http://schemas.valtemex.com/2008/Core")]
    public class WebView : IGetIdentifier<int>
    {
        #region Members, Properties and Constructors
        /// <summary>
        /// View ID
        /// </summary>
        [DataMember(Name = "ViewID", Order = 1)]
        private int _viewID;

        /// <summary>
        /// View Title
        /// </summary>
        [DataMember(Name = "ViewTitle", Order = 1)]
        private string _viewTitle;

        /// <summary>
        /// View type
        /// </summary>
        [DataMember(Name = "ViewType", Order = 1)]
        private string _viewType;

        /// <summary>
        /// View type
        /// </summary>
        public string ViewType
        {
            get { return _viewType; }
            set { _viewType = value; }
        }

        /// <summary>
        /// Chart View Resources
        /// </summary>
        [DataMember(Name = "ChartResources", Order = 1)]
        private WebResources _chartResources;

        /// <summary>
        /// Tabular View Resources
        /// </summary>
        [DataMember(Name = "TabularResources", Order = 1)]
        private WebResources _tabularResources;
        /// <summary>
        /// The gauge group is serialized like the chart and tabular groups. No constructor creates
        /// any of the three, so each is null until assigned or deserialized.
        /// </summary>
        [DataMember(Name = "GaugeResources", Order = 1)]
        private WebResources _gaugeResources;

        /// <summary>
        /// View name of the parent view.
        /// </summary>
        [DataMember(Name = "ViewGroupName", Order = 1)]
        private string _viewGroupName;

        /// <summary>
        /// Initializes a new instance of <see cref="WebView"/> class.
        /// </summary>
        public WebView() { }

        /// <summary>
        /// View unique identifier
        /// </summary>
        public int ViewID
        {
            get { return _viewID; }
            set { _viewID = value; }
        }

        /// <summary>
        /// View name of the parent view.
        /// </summary>
        public string ViewGroupName
        {
            get { return _viewGroupName; }
            // Null or empty values are ignored rather than stored. Once a group name is set it
            // cannot be cleared through this setter, so the view stays a subview.
            set
            {
                if (!string.IsNullOrEmpty(value))
                    _viewGroupName = value;
            }
        }

        /// <summary>
        /// View Title
        /// </summary>
        public string ViewTitle
        {
            // This property is write-only; read the title through ViewFullTitle. Null or empty
            // values are ignored and the previous title is kept.
            set
            {
                if (!string.IsNullOrEmpty(value))
                    _viewTitle = value;
            }
        }

        /// <summary>
        /// View Title
        /// </summary>
        public string ViewFullTitle
        {
            get
            {
                // For a subview the group name prefixes the title: group "Nodes" and title
                // "Details" give "Nodes - Details". Otherwise the bare title is returned, which is
                // null if it was never set.
                return !IsSubView ? _viewTitle : (ViewGroupName + " - " + _viewTitle);
            }
        }

        /// <summary>
        /// Is it subview of some other page?
        /// </summary>
        public bool IsSubView
        {
            get
            {
                // Any non-empty group name makes this a subview. Deserialization writes the field
                // directly and bypasses the setter's check, so an empty string can still arrive,
                // and it counts as not a subview.
                return !string.IsNullOrEmpty(_viewGroupName);
            }
        }

        /// <summary>
        /// Chart Resources
        /// </summary>
        public WebResources ChartResources
        {
            get { return _chartResources; }
            set { _chartResources = value; }
        }

        /// <summary>
        /// Tabular Resources
        /// </summary>
        public WebResources TabularResources
        {
            get { return _tabularResources; }
            set { _tabularResources = value; }
        }

        public WebResources GaugeResources
        {
            get { return _gaugeResources; }
            set { _gaugeResources = value; }
        }

        /// <summary>
        /// View unique identifier
        /// </summary>
        public int ID
        {
            // Read-only mirror of _viewID. Change it through ViewID.
            get { return _viewID; }
        }

        #endregion
    }
}
