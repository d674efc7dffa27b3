/*
 * Maps the Orion.FavoriteMacroVariables entity, a pair of string properties that are both marked
 * Key = true and so together form a composite key. Each setter calls SetValue before storing its
 * field. The constructor maps both names to dbo.FavoriteMacroVariables names. CRUD calls forward
 * to SwisEntity in static and instance forms.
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
	[EntityAttribute("Orion.FavoriteMacroVariables")]
	public class FavoriteMacroVariables : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		private String _MacroVariableID;
		
		[PropertyAttribute("MacroVariableID", Key = true)]
		public String MacroVariableID {
			get	{
				return _MacroVariableID;
			}
			set {
				// SetValue runs before the field is written, so if it throws, the old value
				// remains.
				SetValue("MacroVariableID", value);
				_MacroVariableID = value;
			}
		}
		
		private String _PluginID;
		
		[PropertyAttribute("PluginID", Key = true)]
		public String PluginID {
			get	{
				return _PluginID;
			}
			set {
				SetValue("PluginID", value);
				_PluginID = value;
			}
		}
		
		public FavoriteMacroVariables()
		{
			this.propertyMapping = new Dictionary<string, string>{
				{"MacroVariableID", "dbo.FavoriteMacroVariables.MacroVariableID"},
				{"PluginID", "dbo.FavoriteMacroVariables.PluginID"}
			};
		}
		#region InvokeMethods
		#endregion
		
		public static FavoriteMacroVariables Create(SwisContext db, FavoriteMacroVariables entityToCreate)
		{
			return SwisEntity.Create<FavoriteMacroVariables>(db, "Orion.FavoriteMacroVariables", entityToCreate);
		}
		
		/// <summary>
		/// The instance form passes this as the entity to create and returns the object that
		/// SwisEntity.Create hands back.
		/// </summary>
		public FavoriteMacroVariables Create(SwisContext db)
		{
			return SwisEntity.Create<FavoriteMacroVariables>(db, "Orion.FavoriteMacroVariables", this);
		}
		
		public static FavoriteMacroVariables Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<FavoriteMacroVariables>(db, Uri);
		}
		
		public FavoriteMacroVariables Read(SwisContext db)
		{
			return SwisEntity.Read<FavoriteMacroVariables>(db, Uri);
		}
		
		public static void Update(SwisContext db, FavoriteMacroVariables entityToUpdate, string[] propertySet =null)
		{
			SwisEntity.Update(db, (object)entityToUpdate, propertySet);
		}
		
		public void Update(SwisContext db, string[] propertySet =null)
		{
			SwisEntity.Update(db, (object)this, propertySet);
		}
		
		public static void Delete(SwisContext db, FavoriteMacroVariables entityToDelete)
		{
			SwisEntity.Delete(db, (object)entityToDelete);
		}
		
		public static void BulkDelete(SwisContext db, FavoriteMacroVariables[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		
		/// <summary>
		/// Passes this object, cast to object, to SwisEntity.Delete.
		/// </summary>
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, (object)this);
		}
	}
}
