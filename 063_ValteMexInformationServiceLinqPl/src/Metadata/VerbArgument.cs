using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Linq.Plugins.Core.System;

namespace ValteMex.InformationService.Linq.Plugins.Core.Metadata
{
    /// <summary>
    /// Schema entity "Metadata.VerbArgument". The entity name in this attribute is repeated in both
    /// Create overloads.
    /// </summary>
    [Entity("Metadata.VerbArgument")]
    public class VerbArgument : System.Entity, ISwisEntity
    {
        #region Constructors


        /// <summary>
        /// Maps short names to schema names. Two short names can resolve to the same schema name,
        /// so a lookup in reverse, from schema name to short name, cannot rely on keys being
        /// unique.
        /// </summary>
        public VerbArgument() : base()
        {
            this.propertyMapping = new Dictionary<string, string>()
            {
                {"DisplayName", "Metadata.VerbArgument.Name"},
                {"EntityName", "Metadata.VerbArgument.EntityName"},
                {"IsOptional", "Metadata.VerbArgument.IsOptional"},
                {"Name", "Metadata.VerbArgument.Name"},
                {"Position", "Metadata.VerbArgument.Position"},
                {"Summary", "Metadata.VerbArgument.Summary"},
                {"Type", "Metadata.VerbArgument.Type"},
                {"VerbName", "Metadata.VerbArgument.VerbName"},
                {"XmlSchemas", "Metadata.VerbArgument.XmlSchemas"},
                {"XmlTemplate", "Metadata.VerbArgument.XmlTemplate"}
            };
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// EntityName, Position and VerbName are all marked as key, so an argument is identified by
        /// the combination of the three. Changing any one of them refers to a different record.
        /// </summary>
        [Property("EntityName", Key = true)]
        public String EntityName
        {
            get
            {
                return _EntityName;
            }
            set
            {
                // SetValue runs before the field write, so it runs while the old value is still
                // visible. Keep this order in every setter.
                SetValue("EntityName", value);
                _EntityName = value;
            }
        }

        [Property("IsOptional")]
        public bool? IsOptional
        {
            get
            {
                return _IsOptional;
            }
            set
            {
                SetValue("IsOptional", value);
                _IsOptional = value;
            }
        }

        [Property("Name")]
        public String Name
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
        /// Nullable, so an unset position stays distinct from position 0.
        /// </summary>
        [Property("Position", Key = true)]
        public int? Position
        {
            get
            {
                return _Position;
            }
            set
            {
                SetValue("Position", value);
                _Position = value;
            }
        }

        [Property("Summary")]
        public String Summary
        {
            get
            {
                return _Summary;
            }
            set
            {
                SetValue("Summary", value);
                _Summary = value;
            }
        }

        [Property("Type")]
        public String Type
        {
            get
            {
                return _Type;
            }
            set
            {
                SetValue("Type", value);
                _Type = value;
            }
        }

        [Property("VerbName", Key = true)]
        public String VerbName
        {
            get
            {
                return _VerbName;
            }
            set
            {
                SetValue("VerbName", value);
                _VerbName = value;
            }
        }

        /// <summary>
        /// The array is stored by reference. Editing its elements later bypasses SetValue, so those
        /// edits are not tracked.
        /// </summary>
        [Property("XmlSchemas")]
        public String[] XmlSchemas
        {
            get
            {
                return _XmlSchemas;
            }
            set
            {
                SetValue("XmlSchemas", value);
                _XmlSchemas = value;
            }
        }

        [Property("XmlTemplate")]
        public String XmlTemplate
        {
            get
            {
                return _XmlTemplate;
            }
            set
            {
                SetValue("XmlTemplate", value);
                _XmlTemplate = value;
            }
        }

        #endregion Properties

        #region Fields
        private String _EntityName;
        private Nullable<bool> _IsOptional;
        private String _Name;
        private Nullable<int> _Position;
        private String _Summary;
        private String _Type;
        private String _VerbName;
        private String[] _XmlSchemas;
        private String _XmlTemplate;
        /// <summary>
        /// Stays null until GetVerb has been called.
        /// </summary>
        private List<object> _Verb = null;

        #endregion Fields

        #region Navigation properties

        /// <summary>
        /// Navigation property for getter/setter properties
        /// </summary>
        [Property("Verb", NavigationProperty = true)]
        public Verb Verb
        {
            // The navigation is a single Verb. Setting it is not tracked through SetValue.
            get;
            set;
        }

        /// <summary>
        /// Navigation property for get-only properties
        /// </summary>
        [Property("AssociatedVerb", NavigationPropertyCollection = true)]
        public List<Verb> AssociatedVerb
        {
            get
            {
                // Null before GetVerb has been called. After that, each read returns a new copy.
                var val = CastCollection<Verb>(_Verb);
                return val == null ? null : val.ToList();
            }
        }

        /// <summary>
        /// Getter for get-only associated properties
        /// </summary>
        /// <param name="ctx">SwisContext</param>
        /// <returns>Collection of the associated object</returns>
        public List<Verb> GetVerb(ValteMex.InformationService.Linq.SwisContext ctx)
        {
            // Fails fast when there is no context or no Uri, before anything is sent to the
            // service.
            if (ctx == null) throw new ArgumentNullException("ctx");
            if (String.IsNullOrEmpty(this.Uri)) throw new ArgumentNullException("Uri");
            // Runs immediately and caches verbs whose Arguments navigation matches this Uri. If
            // nothing matches, the result is an empty list, not null.
            var temp = (from p in ctx.Entity<Verb>() where p.Arguments.Uri == Uri select p).ToList();
            _Verb = CastCollection<object >(temp);
            return temp;
        }
        #endregion Navigation properties

        #region Methods

        /// <summary>
        /// Creates and saves the model, returns the saved model
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="entityToCreate">entity to be create</param>
        public static VerbArgument Create(SwisContext db, VerbArgument entityToCreate)
        {
            // The type string must match the Entity attribute value above.
            return SwisEntity.Create<VerbArgument>(db, "Metadata.VerbArgument", entityToCreate);
        }

        /// <summary>
        /// Creates and saves the model, returns the saved model
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <returns>model</returns>
        public VerbArgument Create(SwisContext db)
        {
            return SwisEntity.Create<VerbArgument>(db, "Metadata.VerbArgument", this);
        }

        /// <summary>
        /// Returns the model defined by Uri
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="Uri">string uri of the model to retrieve</param>
        /// <returns>model defined the by the passed Uri</returns>
        public static VerbArgument Read(SwisContext db, string Uri)
        {
            // The Uri parameter hides the inherited property, so the argument is what gets read.
            return SwisEntity.Read<VerbArgument>(db, Uri);
        }

        /// <summary>
        /// Returns the model defined by this.Uri
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <returns>model defined the by this.Uri</returns>
        public VerbArgument Read(SwisContext db)
        {
            // Loads a separate model by this Uri and leaves this instance's fields as they are.
            return SwisEntity.Read<VerbArgument>(db, Uri);
        }

        /// <summary>
        /// Updates the given model for all properties, or the properties included in <paramref name="propertySet"/>
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="entityToUpdate">entity to update</param>
        /// <param name="propertySet">propertySet to use in the update</param>
        public static void Update(SwisContext db, VerbArgument entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet sends all properties. Otherwise only the named ones are sent.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// Updates a model for all properties or the properties included in <paramref name="propertySet"/>
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="propertySet">propertySet to use in the update</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Deletes the model
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="entityToDelete">entity to delete</param>
        public static void Delete(SwisContext db, VerbArgument entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Deletes all the models in <paramref name="entitiesToDelete"/> array
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="entitiesToDelete">entities to delete</param>
        public static void BulkDelete(SwisContext db, VerbArgument[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// Deletes this.model
        /// </summary>
        /// <param name="db">swis context to us</param>
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
        #endregion Methods
    }
}
