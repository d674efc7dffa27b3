/*
 * Represents a System.Diagnostic record as a name/value pair of strings, with Name flagged as the
 * key. Each setter passes the new value to SetValue before storing it in its backing field. Static
 * and instance CRUD helpers forward to SwisEntity, and the create calls pass System.Diagnostic as
 * the entity name.
 */
namespace ValteMex.InformationService.Linq.Plugins.Core.System
{    
	[EntityAttribute("System.Diagnostic")]
    public class Diagnostic : Entity, ISwisEntity
    {
		private string _Name;
		private string _Value;

		public Diagnostic()
		{
            // Maps each short property name to its qualified form, for example Name to
            // System.Diagnostic.Name. Only the two properties declared here appear, not those
            // inherited from Entity, because this assignment replaces the dictionary the Entity
            // constructor stored.
            propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
				{"Name", "System.Diagnostic.Name"},
				{"Value", "System.Diagnostic.Value"},
            };
		}

        /// <summary>
        ///  Gets or sets the Diagnostic name.
        ///  <para />
        ///  Represents diagnostic variable name
		/// </summary>
		[PropertyAttribute("Name", Key=true)]
		public string Name 
		{ 
			get
			{
				return _Name;
			}
			set 
			{ 
                SetValue("Name", value);
				_Name = value; 
			} 
		}
        /// <summary>
        ///  Gets or sets the Diagnostic value.
        ///  <para />
        ///  Represents diagnostic variable value
		/// </summary>
		[PropertyAttribute("Value")]
		public string Value 
		{ 
			get
			{
				return _Value;
			}
			set 
			{ 
                SetValue("Value", value);
				_Value = value; 
			} 
		}

        #region Static CRUD methods

        public static Diagnostic Create(SwisContext db, Diagnostic entityToCreate)
        {
			return SwisEntity.Create<Diagnostic>(db, "System.Diagnostic", entityToCreate);
        }

        public Diagnostic Create(SwisContext db)
        {
			return SwisEntity.Create<Diagnostic>(db, "System.Diagnostic", this);
        }

        public static Diagnostic Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Diagnostic>(db, Uri);
        }

        public Diagnostic Read(SwisContext db)
        {
            // Looks up by the inherited Uri rather than by the Name key.
            return SwisEntity.Read<Diagnostic>(db, Uri);
        }

        public static void Update(SwisContext db, Diagnostic entityToUpdate, string[] propertySet = null)
        {
			SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
			SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, Diagnostic entityToDelete)
        {
           SwisEntity.Delete(db, entityToDelete);
        }


		/// <summary>
		/// Hands the whole array to SwisEntity.BulkDelete in one call instead of looping over
		/// Delete.
		/// </summary>
		public static void BulkDelete(SwisContext db, Diagnostic[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
		
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }

        #endregion        
    }

}
