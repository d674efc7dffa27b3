using System;
using ValteMex.InformationService.Linq;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins.OLM.System;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	/// <summary>
	/// SwisEntity of type Orion.PerformanceCounters.
	/// </summary>
	[Entity("Orion.PerformanceCounters")]
	public class PerformanceCounters : Entity, ISwisEntity
	{
		#region Member Variables
		/// <summary>
		/// This entity has no key property, so records are told apart only by Uri.
		/// </summary>
		private string _CategoryName;
		private string _CounterName;
		private string _InstanceName;
		/// <summary>
		/// Nullable long: null means no value was loaded or set, which is different from zero.
		/// </summary>
		private long? _RawValue;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="PerformanceCounters"/> class.
		/// </summary>
        public PerformanceCounters()
            : base()
		{
			// Maps to Orion.PerformanceCounters columns rather than a dbo table.
			propertyMapping = new Dictionary<string, string>
			{
				{"CategoryName", "Orion.PerformanceCounters.CategoryName"},
				{"CounterName", "Orion.PerformanceCounters.CounterName"},
				{"InstanceName", "Orion.PerformanceCounters.InstanceName"},
				{"RawValue", "Orion.PerformanceCounters.RawValue"},
			};

		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets CategoryName.
		/// </summary>
		[Property("CategoryName")]
		public string CategoryName
		{
			get { return _CategoryName; }
			set
			{
				SetValue("CategoryName", value);
				_CategoryName = value;
			}
		}

		/// <summary>
		/// Gets or sets CounterName.
		/// </summary>
		[Property("CounterName")]
		public string CounterName
		{
			get { return _CounterName; }
			set
			{
				SetValue("CounterName", value);
				_CounterName = value;
			}
		}

		/// <summary>
		/// Gets or sets InstanceName.
		/// </summary>
		[Property("InstanceName")]
		public string InstanceName
		{
			get { return _InstanceName; }
			set
			{
				SetValue("InstanceName", value);
				_InstanceName = value;
			}
		}

		/// <summary>
		/// Gets or sets RawValue.
		/// </summary>
		[Property("RawValue")]
		public long? RawValue
		{
			get { return _RawValue; }
			set
			{
				// The raw value is stored as given; no scaling or rate calculation is done here.
				SetValue("RawValue", value);
				_RawValue = value;
			}
		}
		#endregion

		#region Data Access Methods
		/// <summary>
		/// Insert a <see cref="PerformanceCounters"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToCreate">The <see cref="PerformanceCounters"/> object to create.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>Returns the <see cref="PerformanceCounters">PerformanceCounters</see> object that was created.</returns>
		public static PerformanceCounters Create(SwisContext db, PerformanceCounters entityToCreate)
		{
			// With no key property, nothing in this class stops two records with the same names.
			return SwisEntity.Create<PerformanceCounters>(db, "Orion.PerformanceCounters", entityToCreate);
		}

		/// <summary>
		/// Inserts the current <see cref="PerformanceCounters"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>Returns the current <see cref="PerformanceCounters">PerformanceCounters</see> object that was created.</returns>
		public PerformanceCounters Create(SwisContext db)
		{
			return SwisEntity.Create<PerformanceCounters>(db, "Orion.PerformanceCounters", this);
		}

		/// <summary>
		/// Select a <see cref="PerformanceCounters"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="Uri">Given Uri of <see cref="PerformanceCounters"/> object.</param>
		/// <returns>The <see cref="PerformanceCounters"/> that was selected if the object was found, otherwise null.</returns>
		public static PerformanceCounters Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<PerformanceCounters>(db, Uri);
		}

		/// <summary>
		/// Select the current <see cref="PerformanceCounters"/> object. Identical to (T)<see cref="ValteMex.InformationService.Linq.SwisEntity.Read(ValteMex.InformationService.Linq.SwisContext, string)">Read</see>(db, this.Uri)
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <returns>The <see cref="PerformanceCounters"/> that was selected if the object was found, otherwise null.</returns>
		public PerformanceCounters Read(SwisContext db)
		{
			// Reads by Uri, as the class has no key property to read by.
			return SwisEntity.Read<PerformanceCounters>(db, this.Uri);
		}

		/// <summary>
		/// Updates a <see cref="PerformanceCounters"/> object in the data store using all Properties that are not read-only 
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToUpdate">Instance of a <see cref="PerformanceCounters"/> object.</param>
		/// <param name="propertySet">An array of strings that specifies which property values to update for the given entityToUpdate object, otherwise null.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void Update(SwisContext db, PerformanceCounters entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		/// <summary>
		/// Updates the current <see cref="PerformanceCounters"/> object. Required SwisContext.IsTracking to be true.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="propertySet">An array of strings that specifies which property values to update for the current entity, otherwise null.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public void Update(SwisContext db, string[] propertySet = null)
		{
			// Only the columns recorded through SetValue are sent, so tracking must be on.
			SwisEntity.Update(db, this, propertySet);
		}

		/// <summary>
		/// Deletes a <see cref="PerformanceCounters"/> object in the data store.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToDelete">The <see cref="PerformanceCounters"/> object to delete.</param>
		/// <seealso cref="PerformanceCounters.Delete(SwisContext)"/>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void Delete(SwisContext db, PerformanceCounters entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// Bulk-deletes an array of <see cref="PerformanceCounters">PerformanceCounters</see> object(s) in the data store.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entitiesToDelete">The IEnumerable of <see cref="PerformanceCounters"/> object(s) to delete.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void BulkDelete(SwisContext db, PerformanceCounters[] entitiesToDelete)
		{
			// The array is handed on unchanged; null or empty handling is left to
			// SwisEntity.BulkDelete.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		/// <summary>
		/// Deletes the current <see cref="PerformanceCounters"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
		#endregion
	}
}
