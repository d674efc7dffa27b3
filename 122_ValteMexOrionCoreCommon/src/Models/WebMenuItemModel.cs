using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// Orion Web Menu Item
	/// </summary>
	[Serializable]
	[DataContract(Name = "WebMenuItem", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class WebMenuItem : IGetIdentifier<int>
	{
        /// <summary>
        /// The data members carry no Name, so the wire names are the field names, leading
        /// underscore included. With no Order they are written alphabetically: _description, _id,
        /// _link, _newWindow, _title. Renaming a field changes the contract.
        /// </summary>
        [DataMember]
        private int _id;
		[DataMember]
		private string _title;
        [DataMember]
        private string _link;
        [DataMember]
        private bool _newWindow;
        [DataMember]
        private string _description;
		
		#region Properties

        /// <summary>
        /// Gets or sets the unique ID of the Menu Item.
        /// </summary>
        /// <value>The unique ID of the menu item.</value>
		public int ID
		{
            get { return _id; }
			set { _id = value; }
		}

        /// <summary>
        /// Get or sets the resource title of the Menu Item.
        /// </summary>
        /// <value>The displayable title of the menu item.</value>
		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}

        /// <summary>
        /// Get or sets the url of the resource of the Menu Item.
        /// </summary>
        /// <value>The url of the resource.</value>
		public string Link
		{
			get { return _link; }
            set { _link = value; }
		}

        /// <summary>
        /// Get or sets if the resource will be opened in new window of the Menu Item.
        /// </summary>
        /// <value>Set <b>true</b> if it will be opened in new window.</value>
		public bool NewWindow
		{
			// When the element is absent from the wire this defaults to false, so the item opens
			// in the same window.
			get { return _newWindow; }
            set { _newWindow = value; }
		}

        /// <summary>
        /// Get or sets description of the Menu Item.
        /// </summary>
        /// <value>description of menu item.</value>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        #endregion
	}

    /// <summary>
    /// Collection of Item objects
    /// </summary>
    [Serializable]
    [DataContract(Name = "WebMenuItems", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class WebMenuItems : Collection<int, WebMenuItem>
    { }
}
