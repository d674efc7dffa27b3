using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion.Dashboards
{
    /// <summary>
    /// Join entity between a dashboard and a widget; its key is the pair DashboardID and WidgetID
    /// together.
    /// </summary>
    [EntityAttribute("Orion.Dashboards.Links")]
    public class Links : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        private int? _DashboardID;
        private bool? _IsReference;
        private string _Location;
        private int? _WidgetID;
        private List<object> _Dashboards;
        private List<object> _Widgets;

        public Links()
        {
            // Maps each property to a dbo.DashboardLinks column; every property here is mapped
            // with the same name as its column.
            propertyMapping = new Dictionary<string, string>();
            propertyMapping.Add("DashboardID", "dbo.DashboardLinks.DashboardID");
            propertyMapping.Add("IsReference", "dbo.DashboardLinks.IsReference");
            propertyMapping.Add("Location", "dbo.DashboardLinks.Location");
            propertyMapping.Add("WidgetID", "dbo.DashboardLinks.WidgetID");

        }
        
        /// <summary>
        /// One of two key properties; both DashboardID and WidgetID are needed to identify a link.
        /// </summary>
        [PropertyAttribute("DashboardID",  Key = true )]
        public int? DashboardID 
        { 
			get 
			{ 
					return _DashboardID;
			}
			set 
			{ 
				SetValue("DashboardID", value);
				_DashboardID = value;
			}
		}
        
        [PropertyAttribute("IsReference")]
        public bool? IsReference 
        { 
			get 
			{ 
					return _IsReference;
			}
			set 
			{ 
				SetValue("IsReference", value);
				_IsReference = value;
			}
		}
        
        [PropertyAttribute("Location")]
        public string Location 
        { 
			get 
			{ 
					return _Location;
			}
			set 
			{ 
				SetValue("Location", value);
				_Location = value;
			}
		}
        
        /// <summary>
        /// Second half of the composite key, together with DashboardID.
        /// </summary>
        [PropertyAttribute("WidgetID",  Key = true )]
        public int? WidgetID 
        { 
			get 
			{ 
					return _WidgetID;
			}
			set 
			{ 
				SetValue("WidgetID", value);
				_WidgetID = value;
			}
		}


		/// <summary>
		/// Used to navigate from an instance of Links to Instances through the "Dashboards" navigation property
		/// </summary>
	    [PropertyAttribute("Dashboards",  NavigationProperty = true)]
		public Instances Dashboards { get; set; }

	    [PropertyAttribute("AssociatedDashboards",  NavigationPropertyCollection = true)]
		public List<Instances> AssociatedDashboards 
		{
			get 
			{ 
				// Stays null until GetDashboards has loaded it; a new list is returned on each
				// read.
				return CastCollection<Instances>(_Dashboards)?.ToList(); 
			} 
		}

		///<summary>
		/// Gets a list of Instances associated to this Links
		///</summary>
		public List<Instances> GetDashboards(SwisContext ctx)
		{
			if (ctx == null) 
			{
			    throw new ArgumentNullException("ctx");
            }

            // The query below compares by Uri, so a link without one cannot be matched and is
            // rejected before any query runs.
            if (string.IsNullOrEmpty(Uri))
            {
                throw new ArgumentNullException("Uri");
            }

			// Filters dashboards through their Links navigation property, matching on this link's
			// Uri.
			List<Instances> list = ctx.Entity<Instances>().Where(p => p.Links.Uri == this.Uri).ToList();
			_Dashboards = CastCollection<object>(list);
			return list;
		}

		/// <summary>
		/// Used to navigate from an instance of Links to Widgets through the "Widgets" navigation property
		/// </summary>
	    [PropertyAttribute("Widgets",  NavigationProperty = true)]
		public Widgets Widgets { get; set; }

	    [PropertyAttribute("AssociatedWidgets",  NavigationPropertyCollection = true)]
		public List<Widgets> AssociatedWidgets 
		{
			get 
			{ 
				return CastCollection<Widgets>(_Widgets)?.ToList(); 
			} 
		}

		///<summary>
		/// Gets a list of Widgets associated to this Links
		///</summary>
		public List<Widgets> GetWidgets(SwisContext ctx)
		{
			if (ctx == null) 
			{
			    throw new ArgumentNullException("ctx");
            }

            if (string.IsNullOrEmpty(Uri))
            {
                throw new ArgumentNullException("Uri");
            }

			// Same pattern for widgets: the result is cached in _Widgets, which AssociatedWidgets
			// reads.
			List<Widgets> list = ctx.Entity<Widgets>().Where(p => p.Links.Uri == this.Uri).ToList();
			_Widgets = CastCollection<object>(list);
			return list;
		}

       /// <summary>
        /// Used to Create an object of type Links 
        /// </summary>
        public static Links Create (SwisContext db, Links entityToCreate) 
        {
            // The entity name passed here must match the EntityAttribute value above.
            return SwisEntity.Create<Links>(db, "Orion.Dashboards.Links", entityToCreate);
        }

         /// <summary>
        /// Used to Create an object of type Links 
        /// </summary>
        public Links Create (SwisContext db)
        {
            return SwisEntity.Create<Links>(db, "Orion.Dashboards.Links", this);
        }

        /// <summary>
        /// Used to Read an object of type Links 
        /// </summary>
        public static Links Read (SwisContext db, string Uri)
        {
            return SwisEntity.Read<Links>(db, Uri);
        }

         /// <summary>
        /// Used to Read an object of type Links 
		/// </summary>
        public Links Read (SwisContext db)
        {
            return SwisEntity.Read<Links>(db, Uri);
        }

        /// <summary>
        /// Used to Update an object of type Links 
		/// </summary>
        public static void Update (SwisContext db, Links entityToUpdate, string[] propertySet=null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        /// <summary>
        /// Used to Update an object of type Links 
        /// </summary>
        public void Update (SwisContext db, string[] propertySet = null) 
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Used to Delete an object of type Links 
        /// </summary>
        public static void Delete (SwisContext db, Links entityToDelete) 
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Used to Delete an array of type Links 
        /// </summary>
        public static void BulkDelete(SwisContext db, Links[] entitiesToDelete)
        {
            SwisContext db1 = db;
            object[] objectArray = entitiesToDelete;
            // Passes the caller's array directly; an empty or null array is handled by
            // SwisEntity.BulkDelete, not here.
            SwisEntity.BulkDelete(db1, objectArray);
        }

        /// <summary>
        /// Used to Delete an object of type Links 
        /// </summary>
        public void Delete (SwisContext db) 
        {
            SwisEntity.Delete(db, this);
        }
    }
}
