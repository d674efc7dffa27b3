/*
 * Represents a site of the Orion.Sites entity, whose host, name, status and tag fields map to
 * dbo.Sites columns, and forwards persistence calls to the base Entity class under that name.
 * GetEntity queries the entities whose OrionSite has this site's Uri and caches them in _Entity,
 * which AssociatedEntity later reads, so GetEntity must run first for that property to return
 * anything from a query. Two static wrappers call the ApplyServerIDToQuerySelectStatement
 * operation through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	[EntityAttribute("Orion.Sites")]
	public class Sites : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		public Sites()
		{
			// DisplayName and Name both map to dbo.Sites.Name. The class has no DisplayName
			// property, so that name exists only in this mapping.
			this.propertyMapping = new Dictionary<string, string>
			{
				{"DisplayName", "dbo.Sites.Name" },
				{"Enabled", "dbo.Sites.Enabled" },
				{"Host", "dbo.Sites.Host" },
				{"Name", "dbo.Sites.Name" },
				{"SiteID", "dbo.Sites.SiteID" },
				{"Status", "dbo.Sites.Status" },
				{"StatusDescription", "dbo.Sites.StatusDescription" },
				{"Tag", "dbo.Sites.Tag" },
				{"Website", "dbo.Sites.Website" }
			};
		}

		#region Private fields

		/// <summary>
		/// Enabled, SiteID and Status are non-nullable, so an unset instance reports false and 0
		/// rather than null.
		/// </summary>
		private Boolean _Enabled;

		private String _Host;

		private String _Name;

		private Int32 _SiteID;

		private Int32 _Status;

		private String _StatusDescription;

		private String _Tag;

		private String _Website;

		private List<object> _Entity;

		#endregion Private fields

        #region Properties

		[PropertyAttribute("Enabled", ReadOnly=false, Key=false)]
		public Boolean Enabled 
		{
			get
			{
				return this._Enabled;
			}
			set
			{
				base.SetValue("Enabled", value);
				this._Enabled = value;
			}
		}

		[PropertyAttribute("Host", ReadOnly=false, Key=false)]
		public String Host 
		{
			get
			{
				return this._Host;
			}
			set
			{
				base.SetValue("Host", value);
				this._Host = value;
			}
		}

		/// <summary>
		/// This property is read-only and not in propertyMapping, and as an auto-property its
		/// setter does not call SetValue.
		/// </summary>
		[PropertyAttribute("IsLocal", ReadOnly=true, Key=false)]
		public Boolean? IsLocal { get; set; }

		[PropertyAttribute("Name", ReadOnly=false, Key=false)]
		public String Name 
		{
			get
			{
				return this._Name;
			}
			set
			{
				base.SetValue("Name", value);
				this._Name = value;
			}
		}

		[PropertyAttribute("SiteID", ReadOnly=false, Key=true)]
		public Int32 SiteID 
		{
			get
			{
				return this._SiteID;
			}
			set
			{
				// SiteID is the key, and SetValue runs before the field is written, so a throw
				// keeps the previous ID.
				base.SetValue("SiteID", value);
				this._SiteID = value;
			}
		}

		[PropertyAttribute("Status", ReadOnly=false, Key=false)]
		public Int32 Status 
		{
			get
			{
				return this._Status;
			}
			set
			{
				base.SetValue("Status", value);
				this._Status = value;
			}
		}

		[PropertyAttribute("StatusDescription", ReadOnly=false, Key=false)]
		public String StatusDescription 
		{
			get
			{
				return this._StatusDescription;
			}
			set
			{
				base.SetValue("StatusDescription", value);
				this._StatusDescription = value;
			}
		}

		[PropertyAttribute("Tag", ReadOnly=false, Key=false)]
		public String Tag 
		{
			get
			{
				return this._Tag;
			}
			set
			{
				base.SetValue("Tag", value);
				this._Tag = value;
			}
		}

		[PropertyAttribute("Website", ReadOnly=false, Key=false)]
		public String Website 
		{
			get
			{
				return this._Website;
			}
			set
			{
				base.SetValue("Website", value);
				this._Website = value;
			}
		}

		[PropertyAttribute("Entity", ReadOnly=false, Key=false, NavigationProperty = true, NavigationPropertyCollection = false)]
		public ValteMex.InformationService.Linq.Plugins.OLM.System.Entity Entity { get; set; }

		[PropertyAttribute("AssociatedEntity", ReadOnly=false, Key=false, NavigationProperty = false, NavigationPropertyCollection = true)]
		public List<ValteMex.InformationService.Linq.Plugins.OLM.System.Entity> AssociatedEntity 
		{
			get
			{
				// Each read returns a new list copied from the cache, or null when CastCollection
				// yields null.
				List<ValteMex.InformationService.Linq.Plugins.OLM.System.Entity> collection = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.System.Entity>(this._Entity);
				if (collection != null)
				{
					return collection.ToList<ValteMex.InformationService.Linq.Plugins.OLM.System.Entity>();
				}
				
				return null;
			}
		}

		#endregion Properties

		#region Methods
		
		/// <summary>
		/// Rejects a null context or an empty Uri, then runs the query immediately with ToList so
		/// later reads of AssociatedEntity do not re-run it.
		/// </summary>
		public List<ValteMex.InformationService.Linq.Plugins.OLM.System.Entity> GetEntity(SwisContext ctx) 
		{
			if (ctx == null) 
			{
				throw new ArgumentNullException("ctx");
			}
			if (String.IsNullOrEmpty(this.Uri)) 
			{
				throw new ArgumentNullException("Uri");
			}
			var results = (
				from p in ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.System.Entity>()
				where p.OrionSite.Uri == Uri
				select p).ToList<ValteMex.InformationService.Linq.Plugins.OLM.System.Entity>();
			// The cache is assigned only after the query succeeds, so a failing query leaves any
			// earlier cached list untouched.
			this._Entity = this.CastCollection<object>(results);
			return results;
		}

        /// <summary>
        /// Passes the parameters in their given order to the named operation on Orion.Sites and
        /// returns the result as T.
        /// </summary>
        public static T ApplyServerIDToQuerySelectStatement<T>(SwisContext db, params object[] parameters) 
		{
		    return Invoke<T>(db, "Orion.Sites", "ApplyServerIDToQuerySelectStatement", parameters); 
		}

        public static void ApplyServerIDToQuerySelectStatement(SwisContext db, params object[] parameters) 
		{
		    // Makes the same call typed as object and discards the result.
		    Invoke<object>(db, "Orion.Sites", "ApplyServerIDToQuerySelectStatement", parameters); 
		}

		public static  new Sites Create(SwisContext db, Sites entityToCreate)
		{
			return Create<Sites>(db, "Orion.Sites", entityToCreate);
		}

		public Sites Create(SwisContext db)
		{
			return Create<Sites>(db, "Orion.Sites", this);
		}

		/// <summary>
		/// This static lookup takes an explicit Uri, while the instance overload below reads by
		/// this site's own Uri.
		/// </summary>
		public static  new Sites Read(SwisContext db, string Uri)
		{
			return Read<Sites>(db, Uri);
		}

		public Sites Read(SwisContext db)
		{
			return Read<Sites>(db, this.Uri);
		}

		public static  new void Update(SwisContext db, Sites entityToUpdate, string[] propertySet = null)
		{
			// The object cast selects the base Update, and without it this call would resolve to
			// itself.
			Update(db, (object) entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null)
		{
			Update(db, (object) this, propertySet);
		}

		public static  new void Delete(SwisContext db, Sites entityToDelete)
		{
			Delete(db, (object) entityToDelete);
		}

		public static  new void BulkDelete(SwisContext db, Sites[] entitiesToDelete)
		{
			BulkDelete(db, (object[]) entitiesToDelete);
		}

		public  new void Delete(SwisContext db)
		{
			// Binds to the static Sites overload above, which does the object cast.
			Delete(db, this);
		}
		#endregion Methods
    }
}
