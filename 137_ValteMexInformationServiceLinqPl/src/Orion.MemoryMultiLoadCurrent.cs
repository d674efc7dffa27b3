/*
 * Maps the "Orion.MemoryMultiLoadCurrent" entity onto a typed object whose nullable fields back
 * one property per column. The constructor fills propertyMapping, which pairs each property name
 * with a qualified "dbo.MemoryMultiLoad_Current" column name. Every property setter first hands
 * its name and the new value to SetValue, then stores the value in its backing field. The static
 * and instance Create, Read, Update and Delete methods forward to base helpers, passing either the
 * entity name string or this instance. Index and NodeID are flagged Key=true.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	using global::System;
	using global::System.Linq;
	using global::System.Collections.Generic;
	using global::System.ComponentModel;
	using global::System.Diagnostics;

	using global::System.Runtime.Serialization;

	using ValteMex.InformationService.Linq;

	/// <summary>
	/// Mapping of the "Orion.MemoryMultiLoadCurrent" entity.
	/// </summary>
	[Entity("Orion.MemoryMultiLoadCurrent")]
	public class MemoryMultiLoadCurrent : ValteMex.InformationService.Linq.Plugins.OLM.System.StatisticsEntity, ISwisEntity
	{
		/// <summary>
		/// Each backing field stays null until its property setter runs, so an unset column reads
		/// back as null rather than zero.
		/// </summary>
		private Nullable<double> _AvgMemoryUsed;
		private Nullable<double> _AvgPercentMemoryUsed;
		private Nullable<short> _Index;
		private Nullable<double> _MaxMemoryUsed;
		private Nullable<double> _MinMemoryUsed;
		private Nullable<int> _NodeID;
		private Nullable<DateTime> _TimeStampUTC;
		private Nullable<double> _TotalMemory;
	
		public MemoryMultiLoadCurrent()
		{
			// The map is rebuilt per instance. "ObservationTimestamp" and "TimeStampUTC" both
			// resolve to the same TimeStampUTC column, so either name addresses one stored value.
			propertyMapping = new global::System.Collections.Generic.Dictionary<global::System.String, global::System.String>
			{
				{"AvgMemoryUsed", "dbo.MemoryMultiLoad_Current.AvgMemoryUsed"},
				{"AvgPercentMemoryUsed", "dbo.MemoryMultiLoad_Current.AvgPercentMemoryUsed"},
				{"Index", "dbo.MemoryMultiLoad_Current.Index"},
				{"MaxMemoryUsed", "dbo.MemoryMultiLoad_Current.MaxMemoryUsed"},
				{"MinMemoryUsed", "dbo.MemoryMultiLoad_Current.MinMemoryUsed"},
				{"NodeID", "dbo.MemoryMultiLoad_Current.NodeID"},
				{"ObservationTimestamp", "dbo.MemoryMultiLoad_Current.TimeStampUTC"},
				{"TimeStampUTC", "dbo.MemoryMultiLoad_Current.TimeStampUTC"},
				{"TotalMemory", "dbo.MemoryMultiLoad_Current.TotalMemory"},
				{"Weight", "dbo.MemoryMultiLoad_Current.Weight"}
			};
		}
			/// <summary>
			/// Gets or sets "AvgMemoryUsed" property.
			/// </summary>
			[Property("AvgMemoryUsed")]
			public Nullable<double> AvgMemoryUsed
			{
				get { return _AvgMemoryUsed; }
				set 
				{ 
					// SetValue runs before the field is written, so the getter returns the new
					// value only after SetValue has returned.
					SetValue("AvgMemoryUsed", value);
					_AvgMemoryUsed = value;
				}
			}

			/// <summary>
			/// Gets or sets "AvgPercentMemoryUsed" property.
			/// </summary>
			[Property("AvgPercentMemoryUsed")]
			public Nullable<double> AvgPercentMemoryUsed
			{
				get { return _AvgPercentMemoryUsed; }
				set 
				{ 
					SetValue("AvgPercentMemoryUsed", value);
					_AvgPercentMemoryUsed = value;
				}
			}

			/// <summary>
			/// Gets or sets "Index" property.
			/// </summary>
			[Property("Index", Key=true)]
			public Nullable<short> Index
			{
				// Index is one of the two properties flagged Key=true. The other is NodeID.
				get { return _Index; }
				set 
				{ 
					SetValue("Index", value);
					_Index = value;
				}
			}

			/// <summary>
			/// Gets or sets "MaxMemoryUsed" property.
			/// </summary>
			[Property("MaxMemoryUsed")]
			public Nullable<double> MaxMemoryUsed
			{
				get { return _MaxMemoryUsed; }
				set 
				{ 
					SetValue("MaxMemoryUsed", value);
					_MaxMemoryUsed = value;
				}
			}

			/// <summary>
			/// Gets or sets "MinMemoryUsed" property.
			/// </summary>
			[Property("MinMemoryUsed")]
			public Nullable<double> MinMemoryUsed
			{
				get { return _MinMemoryUsed; }
				set 
				{ 
					SetValue("MinMemoryUsed", value);
					_MinMemoryUsed = value;
				}
			}

			/// <summary>
			/// Gets or sets "NodeID" property.
			/// </summary>
			[Property("NodeID", Key=true)]
			public Nullable<int> NodeID
			{
				// NodeID is the second property flagged Key=true, next to Index.
				get { return _NodeID; }
				set 
				{ 
					SetValue("NodeID", value);
					_NodeID = value;
				}
			}

			/// <summary>
			/// Gets or sets "TimeStampUTC" property.
			/// </summary>
			[Property("TimeStampUTC")]
			public Nullable<DateTime> TimeStampUTC
			{
				get { return _TimeStampUTC; }
				set 
				{ 
					SetValue("TimeStampUTC", value);
					_TimeStampUTC = value;
				}
			}

			/// <summary>
			/// Gets or sets "TotalMemory" property.
			/// </summary>
			[Property("TotalMemory")]
			public Nullable<double> TotalMemory
			{
				get { return _TotalMemory; }
				set 
				{ 
					SetValue("TotalMemory", value);
					_TotalMemory = value;
				}
			}

		/// <summary>
		/// Supplies the entity name string explicitly, so the base Create receives both the name
		/// and the entity to create.
		/// </summary>
		public static MemoryMultiLoadCurrent Create(SwisContext db, MemoryMultiLoadCurrent entityToCreate)
		{
			return Create(db, "Orion.MemoryMultiLoadCurrent", entityToCreate);
		}

		public MemoryMultiLoadCurrent Create(SwisContext db)
		{
			// The generic form is called with this instance, so the instance's current field
			// values are what get created.
			return Create<MemoryMultiLoadCurrent>(db, "Orion.MemoryMultiLoadCurrent", this);
		}

		public static MemoryMultiLoadCurrent Read(SwisContext db, String Uri)
		{
			return Read<MemoryMultiLoadCurrent>(db, Uri);
		}

		public MemoryMultiLoadCurrent Read(SwisContext db)
		{
			// Reads by this.Uri, so the instance must already carry the Uri of an existing record.
			return Read<MemoryMultiLoadCurrent>(db, this.Uri);
		}

		/// <summary>
		/// A null propertySet, the default, is passed through unchanged to SwisEntity.Update.
		/// </summary>
		public static void Update(SwisContext db, MemoryMultiLoadCurrent entityToUpdate, String[] propertySet=null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, String[] propertySet=null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, MemoryMultiLoadCurrent entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		public static void BulkDelete(SwisContext db, MemoryMultiLoadCurrent[] entitiesToDelete)
		{
			// The whole array goes to SwisEntity.BulkDelete in a single call, not one Delete per
			// element.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}
}
