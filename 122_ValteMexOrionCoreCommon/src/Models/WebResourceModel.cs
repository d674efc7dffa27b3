using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// Orion Web Resource Model object
	/// </summary>
	[Serializable]
	[DataContract(Name = "WebResources", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class WebResource : IGetIdentifier<int>
	{
		#region Members, Properties and Constructors

		/// <summary>
		/// Resource Column
		/// </summary>
		[DataMember(Name = "Column", Order = 1)]
		private int _column;
		/// <summary>
		/// Gets or sets the Resource Column
		/// </summary>
		public int Column
		{
			// Every member here has Order = 1, so the wire order is alphabetical by name (Column,
			// File, Id, Name, Position, SubTitle, Title, ViewId), not declaration order. A new
			// member with the same Order slots in by its name.
			get
			{
				return _column;
			}
			set
			{
				_column = value;
			}
		}

		/// <summary>
		/// Resource Position
		/// </summary>
		[DataMember(Name = "Position", Order = 1)]
		private int _position;
		/// <summary>
		/// Gets or sets the Resource Position
		/// </summary>
		public int Position
		{
			get
			{
				return _position;
			}
			set
			{
				 _position = value;
			}
		}

		/// <summary>
		/// Resource Name. A valid unique class name that uniqely identifies the ascx this resource represents.
		/// </summary>
		[DataMember(Name = "Name", Order = 1)]
		private string _name;
		/// <summary>
		/// Gets or sets the Resource Name.  A valid unique class name that uniqely identifies the ascx this resource represents.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		/// <summary>
		/// Resource SubTitle
		/// </summary>
		[DataMember(Name = "SubTitle", Order = 1)]
		private string _subTitle;
		/// <summary>
		/// Gets or sets the Resource SubTitle
		/// </summary>
		public string SubTitle
		{
			get
			{
				return _subTitle;
			}
			set
			{
				_subTitle = value;
			}
		}

		/// <summary>
		/// Resource File
		/// </summary>
		[DataMember(Name = "File", Order = 1)]
		private string _file;
		/// <summary>
		/// Gets or sets the Resource File. 
		/// </summary>
		public string File
		{
			get
			{
				return _file;
			}
			set
			{
				_file = value;
			}
		}

		/// <summary>
		/// Resource Title
		/// </summary>
		[DataMember(Name = "Title", Order = 1)]
		private string _title;
		/// <summary>
		/// Gets or sets the Resource Title
		/// </summary>
		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}

		/// <summary>
		/// Resource Identifier
		/// </summary>
		[DataMember(Name = "Id", Order = 1)]
		private int _id;
		/// <summary>
		/// Gets or sets the Resource Identifier
		/// </summary>
		public int Id
		{
			// Id and the read-only ID share _id. Set the identifier through Id.
			get { return _id; }
			set { _id = value; }
		}

		/// <summary>
		/// Resource View Identifier
		/// </summary>
		[DataMember(Name = "ViewId", Order = 1)]
		private int? _viewId;
		/// <summary>
		/// Gets or sets the Resource View Identifier
		/// </summary>
		public int? ViewId
		{
            // Null means no view ID was set, which stays distinct from a view ID of 0.
            get { return _viewId; }
			set { _viewId = value; }
		}

        /// <summary>
        /// Web resource ID.
        /// </summary>
        public int ID
        {
            get { return _id; }
        }

		#endregion		
	}

    /// <summary>
    /// A keyed collection of web resources. WebView holds three of these, for its chart, tabular
    /// and gauge groups.
    /// </summary>
    [Serializable]
    [DataContract(Name = "WebResources", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class WebResources : Collection<int, WebResource>
    { }
}
