using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// JetOrionSite Class for .NET client
	/// </summary>
	[Serializable]
    public class OrionSite : IGetIdentifier<int>
	{
		#region Private Variables

		/// <summary>
		/// A SiteID of 0 marks the local site. Local, LocalSiteID and LocalSite all rely on this
		/// value.
		/// </summary>
		[DataMember(Name = "SiteID")]
		private int siteID = 0;

		[DataMember(Name = "Name")]
		private string name;

		[DataMember(Name = "Host")]
		private string host;

		[DataMember(Name = "Enabled")]
		private bool enabled = false;

		[DataMember(Name = "Status")]
		private int status;

		[DataMember(Name = "Website")]
		private string website;

        [DataMember(Name = "Tag")]
        private string tag;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the site name.
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Gets or sets the SiteID.
		/// </summary>
		public int SiteID
		{
			get { return siteID; }
			set { siteID = value; }
		}

		/// <summary>
		/// Gets if site is local.
		/// </summary>
		public bool Local
		{
			// True only when SiteID is 0, the same value LocalSiteID returns.
			get { return (SiteID == 0) ? true : false; }
		}

		/// <summary>
		/// Gets or sets whether or not the site is enabled.
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}


		/// <summary>
		/// Gets or sets the site hostname.
		/// </summary>
		public string Host
		{
			get { return host; }
			set { host = value; }
		}

		/// <summary>
		/// Gets or sets status
		/// </summary>
		public int Status
		{
			get { return status; }
			set { status = value; }
		}

		/// <summary>
		/// Gets or sets the websiteID.
		/// </summary>
		public string Website
		{
			get { return website; }
			set { website = value; }
		}

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }

		#endregion
        #region Implementation of IGetIdentifier
        /// <summary>
        /// The IGetIdentifier key is the SiteID, so the local site always reports ID 0.
        /// </summary>
        public int ID
        {
            get { return SiteID;}
        }
        #endregion

        #region Local site values

        /// <summary>
        /// Gets the local site name.
        /// </summary>
        public static string LocalSiteName
        {
            get { return Strings.Resources.Sites_LocalSiteName;}
        }

        /// <summary>
        /// Gets the local host.
        /// </summary>
        public static string LocalSiteHost
        {
            // This is read on every call, so it gives the current machine name and not a stored
            // one.
            get { return Environment.MachineName;}
        }

        /// <summary>
        /// Gets the local site id.
        /// </summary>
        public static int LocalSiteID
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets the local site.
        /// </summary>
        public static OrionSite LocalSite
        {
            // Every read builds a new instance. Changing one returned object does not affect the
            // next read.
            get
            {
                // The local site is always enabled with Status 1. Tag is set to null explicitly
                // and Website is left unset.
                return new OrionSite
					   {
						   SiteID = LocalSiteID,
						   Name = LocalSiteName,
						   Host = LocalSiteHost,
						   Enabled = true,
						   Status = 1,
                           Tag = null
                       };
            }
        }

        #endregion
    }


    /// <summary>
    /// Defines helper request object used to request node noted in a paged way.
    /// Any properties defined on this request object may be used whenever a GetPagedNodeNotes request is invoked.
    /// </summary>
    [DataContract(Name = "PageableNodeNoteRequest", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Serializable]
    public class PageableNodeNoteRequest
    {
        /// <summary>
        /// Gets or sets the node id.
        /// </summary>
        /// <value>The node id.</value>
        [DataMember]
        public int NodeId { get; set; }

        /// <summary>
        /// Gets or sets the index of the current page.
        /// </summary>
        /// <value>The index of the current page.</value>
        [DataMember]
        public int CurrentPageIndex { get; set; }

        /// <summary>
        /// Gets or sets the start row.
        /// </summary>
        /// <value>The start row.</value>
        [DataMember]
        public int StartRow { get; set; }

        /// <summary>
        /// Gets or sets the size of the page.
        /// </summary>
        /// <value>The size of the page.</value>
        [DataMember]
        public int PageSize { get; set; }

        /// <summary>
        /// Gets or sets the name of the field to order by.
        /// </summary>
        /// <value>The name of the field to order by.</value>
        [DataMember]
        public string OrderByClause { get; set; }
    }
}
