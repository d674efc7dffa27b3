/*
 * Maps the Orion.ExpandedLimitations entity to five properties with the usual setter pattern: each
 * setter calls SetValue with the property name before writing its field. The constructor's
 * propertyMapping uses the bare property names as values rather than qualified names, and no
 * property is marked as a key. CRUD calls forward to SwisEntity, with static forms taking an
 * entity and instance forms passing this. The class has no entity verbs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
using ValteMex.InformationService.Linq.Plugins.OLM;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	[EntityAttribute("Orion.ExpandedLimitations")]
	public class ExpandedLimitations : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		private String _Definition;
		
		[PropertyAttribute("Definition")]
		public String Definition {
			get	{
				return _Definition;
			}
			set {
				SetValue("Definition", value);
				_Definition = value;
			}
		}
		
		private Int32? _ExpandedLimitationID;
		
		[PropertyAttribute("ExpandedLimitationID")]
		public Int32? ExpandedLimitationID {
			get	{
				return _ExpandedLimitationID;
			}
			set {
				SetValue("ExpandedLimitationID", value);
				_ExpandedLimitationID = value;
			}
		}
		
		private Int32? _LimitationID;
		
		[PropertyAttribute("LimitationID")]
		public Int32? LimitationID {
			get	{
				return _LimitationID;
			}
			set {
				SetValue("LimitationID", value);
				_LimitationID = value;
			}
		}
		
		private Int32? _LimitationTypeID;
		
		[PropertyAttribute("LimitationTypeID")]
		public Int32? LimitationTypeID {
			get	{
				return _LimitationTypeID;
			}
			set {
				SetValue("LimitationTypeID", value);
				_LimitationTypeID = value;
			}
		}
		
		private String _WhereClause;
		
		[PropertyAttribute("WhereClause")]
		public String WhereClause {
			get	{
				return _WhereClause;
			}
			set {
				SetValue("WhereClause", value);
				_WhereClause = value;
			}
		}
		
		public ExpandedLimitations()
		{
			// Each value repeats its key without qualification, unlike the dbo.-prefixed names in
			// the sibling entities.
			this.propertyMapping = new Dictionary<string, string>{
				{"Definition", "Definition"},
				{"ExpandedLimitationID", "ExpandedLimitationID"},
				{"LimitationID", "LimitationID"},
				{"LimitationTypeID", "LimitationTypeID"},
				{"WhereClause", "WhereClause"}
			};
		}
		#region InvokeMethods
		#endregion
		
		public static ExpandedLimitations Create(SwisContext db, ExpandedLimitations entityToCreate)
		{
			return SwisEntity.Create<ExpandedLimitations>(db, "Orion.ExpandedLimitations", entityToCreate);
		}
		
		public ExpandedLimitations Create(SwisContext db)
		{
			return SwisEntity.Create<ExpandedLimitations>(db, "Orion.ExpandedLimitations", this);
		}
		
		public static ExpandedLimitations Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<ExpandedLimitations>(db, Uri);
		}
		
		/// <summary>
		/// Depends on Uri already being set on this instance, since only that Uri is passed to
		/// SwisEntity.Read.
		/// </summary>
		public ExpandedLimitations Read(SwisContext db)
		{
			return SwisEntity.Read<ExpandedLimitations>(db, Uri);
		}
		
		/// <summary>
		/// A null propertySet is passed through as is, leaving any default for which properties to
		/// send to SwisEntity.Update.
		/// </summary>
		public static void Update(SwisContext db, ExpandedLimitations entityToUpdate, string[] propertySet =null)
		{
			SwisEntity.Update(db, (object)entityToUpdate, propertySet);
		}
		
		public void Update(SwisContext db, string[] propertySet =null)
		{
			SwisEntity.Update(db, (object)this, propertySet);
		}
		
		public static void Delete(SwisContext db, ExpandedLimitations entityToDelete)
		{
			SwisEntity.Delete(db, (object)entityToDelete);
		}
		
		/// <summary>
		/// Sends all the given entities in a single BulkDelete call instead of deleting them one by
		/// one.
		/// </summary>
		public static void BulkDelete(SwisContext db, ExpandedLimitations[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, (object)this);
		}
	}
}
