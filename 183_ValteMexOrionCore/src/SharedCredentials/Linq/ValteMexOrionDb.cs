/*
 * LINQ to SQL data context and entity classes for the Credential and CredentialProperty tables,
 * mapped through an embedded XML mapping instead of attributes. Both constructors load the same
 * mapping, so a context built from a connection string and one built from an existing connection
 * see the same schema. The entities follow the change-notification pattern that LINQ to SQL uses
 * for tracking. Each setter does nothing when the value is equal. Otherwise it raises
 * PropertyChanging before the write and PropertyChanged with the property name after it, so the
 * context can keep original values and detect updates.
 */
#pragma warning disable 1591

namespace ValteMex.Orion.Core.SharedCredentials.Linq
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	public class ValteMexOrionDb : System.Data.Linq.DataContext
	{
		/// <summary>
		/// Credential.ID is an identity primary key filled back on insert. CredentialProperty has a
		/// composite key of CredentialID and Name, and its Value column is left out of concurrency
		/// checks. Storage names the private fields, so rows are materialized into those fields
		/// directly without running the setters.
		/// </summary>
		private const string _xmlMappingSourceString = "<?xml version='1.0' encoding='utf-8' ?>\r\n<Database Name='ValteMexOrion' xmlns='http://schemas.microsoft.com/linqtosql/mapping/2007'>\r\n  <Table Name='dbo.Credential' Member='Credential'>\r\n    <Type Name='ValteMex.Orion.Core.SharedCredentials.Linq.Credential'>\r\n      <Column Name='ID' Member='ID' Storage='_ID' DbType='Int NOT NULL IDENTITY' IsPrimaryKey='true' IsDbGenerated='true' AutoSync='OnInsert' />\r\n      <Column Name='Name' Member='Name' Storage='_Name' DbType='NVarChar(256) NOT NULL' CanBeNull='false' />\r\n      <Column Name='Description' Member='Description' Storage='_Description' DbType='NVarChar(1024)' />\r\n      <Column Name='CredentialType' Member='CredentialType' Storage='_CredentialType' DbType='VarChar(1024) NOT NULL' CanBeNull='false' />\r\n      <Column Name='CredentialOwner' Member='CredentialOwner' Storage='_CredentialOwner' DbType='VarChar(24) NOT NULL' CanBeNull='false' />\r\n    </Type>\r\n  </Table>\r\n  <Table Name='dbo.CredentialProperty' Member='CredentialProperty'>\r\n    <Type Name='ValteMex.Orion.Core.SharedCredentials.Linq.CredentialProperty'>\r\n      <Column Name='CredentialID' Member='CredentialID' Storage='_CredentialID' DbType='Int NOT NULL' IsPrimaryKey='true' />\r\n      <Column Name='Name' Member='Name' Storage='_Name' DbType='VarChar(64) NOT NULL' CanBeNull='false' IsPrimaryKey='true' />\r\n      <Column Name='Value' Member='Value' Storage='_Value' DbType='NVarChar(MAX)' UpdateCheck='Never' />\r\n      <Column Name='Encrypted' Member='Encrypted' Storage='_Encrypted' DbType='Bit NOT NULL' />\r\n    </Type>\r\n  </Table>\r\n</Database>\r\n";

		/// <summary>
		/// Accepts a connection string, from which the context creates and manages its own
		/// connection.
		/// </summary>
		public ValteMexOrionDb(string connection) : 
				base(connection, XmlMappingSource.FromXml(_xmlMappingSourceString))
		{
		}

		/// <summary>
		/// Wraps a connection supplied by the caller, using the same mapping.
		/// </summary>
		public ValteMexOrionDb(System.Data.IDbConnection connection) : 
				base(connection, XmlMappingSource.FromXml(_xmlMappingSourceString))
		{
		}

		/// <summary>
		/// The returned table serves both queries and InsertOnSubmit/DeleteOnSubmit, whose changes
		/// stay pending until SubmitChanges.
		/// </summary>
		public System.Data.Linq.Table<Credential> Credential
		{
			get
			{
				return this.GetTable<Credential>();
			}
		}
		
		public System.Data.Linq.Table<CredentialProperty> CredentialProperty
		{
			get
			{
				return this.GetTable<CredentialProperty>();
			}
		}
	}

	/// <summary>
	/// Entity for a dbo.Credential row; the mapping makes Name, CredentialType and CredentialOwner
	/// non-null and lets Description be null.
	/// </summary>
	public class Credential : INotifyPropertyChanging, INotifyPropertyChanged
	{
		#region Private Fields
		private int _ID;
		private string _Name;
		private string _Description;
		private string _CredentialType;
		private string _CredentialOwner;
		/// <summary>
		/// A single instance shared by all Credential objects and reused for every PropertyChanging
		/// raise, so no new argument is allocated per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		#endregion


		#region Constructors
		public Credential()
		{
		}
		#endregion



		#region Public Properties
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// The equality guard skips both events for an unchanged value, so assigning the
				// same ID never marks the entity as modified.
				if ((this._ID != value))
				{
					SendPropertyChanging();
					this._ID = value;
					SendPropertyChanged("ID");
				}
			}
		}

		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				// String != compares by value, so assigning an equal but separate string raises no
				// events.
				if ((this._Name != value))
				{
					SendPropertyChanging();
					this._Name = value;
					SendPropertyChanged("Name");
				}
			}
		}

		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				if ((this._Description != value))
				{
					SendPropertyChanging();
					this._Description = value;
					SendPropertyChanged("Description");
				}
			}
		}

		public string CredentialType
		{
			get
			{
				return this._CredentialType;
			}
			set
			{
				if ((this._CredentialType != value))
				{
					SendPropertyChanging();
					this._CredentialType = value;
					SendPropertyChanged("CredentialType");
				}
			}
		}

		public string CredentialOwner
		{
			get
			{
				return this._CredentialOwner;
			}
			set
			{
				if ((this._CredentialOwner != value))
				{
					SendPropertyChanging();
					this._CredentialOwner = value;
					SendPropertyChanged("CredentialOwner");
				}
			}
		}
		#endregion


		#region PropertyChanging Event

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised before the field is written, so a tracking context can capture the original
		/// values first.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((PropertyChanging != null))
			{
				PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// A new argument is created on each call because it carries the name of the changed
		/// property.
		/// </summary>
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((PropertyChanged != null))
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}

	/// <summary>
	/// Entity for a dbo.CredentialProperty row, identified by the pair CredentialID and Name.
	/// </summary>
	public class CredentialProperty : INotifyPropertyChanging, INotifyPropertyChanged
	{
		#region Private Fields
		private int _CredentialID;
		private string _Name;
		private string _Value;
		private bool _Encrypted;
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		#endregion


		#region Constructors
		public CredentialProperty()
		{
		}
		#endregion



		#region Public Properties
		public int CredentialID
		{
			get
			{
				return this._CredentialID;
			}
			set
			{
				// CredentialID is part of the primary key, and LINQ to SQL rejects changes to
				// identity members of an entity it is already tracking.
				if ((this._CredentialID != value))
				{
					SendPropertyChanging();
					this._CredentialID = value;
					SendPropertyChanged("CredentialID");
				}
			}
		}

		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				// Name is the second key column, so the same identity rule as for CredentialID
				// applies to it.
				if ((this._Name != value))
				{
					SendPropertyChanging();
					this._Name = value;
					SendPropertyChanged("Name");
				}
			}
		}

		public string Value
		{
			get
			{
				return this._Value;
			}
			set
			{
				// Value is NVarChar(MAX) and mapped with UpdateCheck Never, so update conflicts
				// are detected on the other columns only.
				if ((this._Value != value))
				{
					SendPropertyChanging();
					this._Value = value;
					SendPropertyChanged("Value");
				}
			}
		}

		public bool Encrypted
		{
			get
			{
				return this._Encrypted;
			}
			set
			{
				if ((this._Encrypted != value))
				{
					SendPropertyChanging();
					this._Encrypted = value;
					SendPropertyChanged("Encrypted");
				}
			}
		}
		#endregion


		#region PropertyChanging Event

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Same shared-argument pattern as in Credential: raised before the write so the original
		/// values can be captured.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((PropertyChanging != null))
			{
				PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Raised after the write with the changed property's name.
		/// </summary>
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((PropertyChanged != null))
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
}
#pragma warning restore 1591
