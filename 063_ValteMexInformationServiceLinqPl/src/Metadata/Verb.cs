using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Linq.Plugins.Core.System;

namespace ValteMex.InformationService.Linq.Plugins.Core.Metadata
{
    /// <summary>
    /// Schema entity "Metadata.Verb". The entity name in this attribute is repeated in both Create
    /// overloads.
    /// </summary>
    [Entity("Metadata.Verb")]
    public class Verb : System.Entity, ISwisEntity
    {
        #region Constructors


        /// <summary>
        /// Maps short names to schema names, for example "MethodName" to
        /// "Metadata.Verb.MethodName". Each instance gets its own dictionary after the base
        /// constructor has run.
        /// </summary>
        public Verb() : base()
        {
            this.propertyMapping = new Dictionary<string, string>()
            {
                {"CanInvoke", "Metadata.Verb.CanInvoke"},
                {"CodeBehind", "Metadata.Verb.CodeBehind"},
                {"Description", "Metadata.Verb.Description"},
                {"DisplayName", "Metadata.Verb.DisplayName"},
                {"EntityName", "Metadata.Verb.EntityName"},
                {"InstanceType", "Metadata.Verb.InstanceType"},
                {"IsInternal", "Metadata.Verb.IsInternal"},
                {"IsObsolete", "Metadata.Verb.IsObsolete"},
                {"MethodName", "Metadata.Verb.MethodName"},
                {"Name", "Metadata.Verb.Name"},
                {"ObsolescenceReason", "Metadata.Verb.ObsolescenceReason"},
                {"Summary", "Metadata.Verb.Summary"}
            };
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Nullable, so an unknown invoke state stays distinct from an explicit false.
        /// </summary>
        [Property("CanInvoke")]
        public bool? CanInvoke
        {
            get
            {
                return _CanInvoke;
            }
            set
            {
                // SetValue sees the new value while the field still holds the old one. This
                // ordering is what lets change tracking compare the two.
                SetValue("CanInvoke", value);
                _CanInvoke = value;
            }
        }

        [Property("CodeBehind")]
        public String CodeBehind
        {
            get
            {
                return _CodeBehind;
            }
            set
            {
                SetValue("CodeBehind", value);
                _CodeBehind = value;
            }
        }

        [Property("IsInternal")]
        public bool? IsInternal
        {
            get
            {
                return _IsInternal;
            }
            set
            {
                SetValue("IsInternal", value);
                _IsInternal = value;
            }
        }

        [Property("IsObsolete")]
        public bool? IsObsolete
        {
            get
            {
                return _IsObsolete;
            }
            set
            {
                SetValue("IsObsolete", value);
                _IsObsolete = value;
            }
        }

        [Property("MethodName")]
        public String MethodName
        {
            get
            {
                return _MethodName;
            }
            set
            {
                SetValue("MethodName", value);
                _MethodName = value;
            }
        }

        /// <summary>
        /// Name is the key property of a verb. Reassigning it on a loaded object changes the
        /// identity sent back to the service.
        /// </summary>
        [Property("Name", Key = true)]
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

        [Property("ObsolescenceReason")]
        public String ObsolescenceReason
        {
            get
            {
                return _ObsolescenceReason;
            }
            set
            {
                SetValue("ObsolescenceReason", value);
                _ObsolescenceReason = value;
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

        #endregion Properties

        #region Fields
        private Nullable<bool> _CanInvoke;
        private String _CodeBehind;
        private Nullable<bool> _IsInternal;
        private Nullable<bool> _IsObsolete;
        private String _MethodName;
        private String _Name;
        private String _ObsolescenceReason;
        private String _Summary;
        /// <summary>
        /// Navigation caches. Each stays null until its Get method has run.
        /// </summary>
        private List<object> _Arguments = null;
        private List<object> _Entity = null;

        #endregion Fields

        #region Navigation properties

        /// <summary>
        /// Navigation property for getter/setter properties
        /// </summary>
        [Property("Arguments", NavigationProperty = true)]
        public VerbArgument Arguments
        {
            // The navigation is typed as a single VerbArgument, while the query-backed form is a
            // list. Assigning this property is not tracked by SetValue.
            get;
            set;
        }

        /// <summary>
        /// Navigation property for get-only properties
        /// </summary>
        [Property("AssociatedArguments", NavigationPropertyCollection = true)]
        public List<VerbArgument> AssociatedArguments
        {
            get
            {
                // Null before GetArguments has been called. After that, each read returns a new
                // copy of the cached list.
                var val = CastCollection<VerbArgument>(_Arguments);
                return val == null ? null : val.ToList();
            }
        }

        /// <summary>
        /// Getter for get-only associated properties
        /// </summary>
        /// <param name="ctx">SwisContext</param>
        /// <returns>Collection of the associated object</returns>
        public List<VerbArgument> GetArguments(ValteMex.InformationService.Linq.SwisContext ctx)
        {
            // Guards run before the query. An entity without a Uri cannot be matched against its
            // arguments.
            if (ctx == null) throw new ArgumentNullException("ctx");
            if (String.IsNullOrEmpty(this.Uri)) throw new ArgumentNullException("Uri");
            // Runs immediately and selects arguments whose Verb navigation matches this Uri. Each
            // call replaces the previous cache, and no matches give an empty list.
            var temp = (from p in ctx.Entity<VerbArgument>() where p.Verb.Uri == Uri select p).ToList();
            _Arguments = CastCollection<object >(temp);
            return temp;
        }

        /// <summary>
        /// Navigation property for getter/setter properties
        /// </summary>
        [Property("Entity", NavigationProperty = true)]
        public Entity Entity
        {
            get;
            set;
        }

        /// <summary>
        /// Navigation property for get-only properties
        /// </summary>
        [Property("AssociatedEntity", NavigationPropertyCollection = true)]
        public List<Entity> AssociatedEntity
        {
            get
            {
                // Null before GetEntity has been called. Each read copies the cached list.
                var val = CastCollection<Entity>(_Entity);
                return val == null ? null : val.ToList();
            }
        }

        /// <summary>
        /// Getter for get-only associated properties
        /// </summary>
        /// <param name="ctx">SwisContext</param>
        /// <returns>Collection of the associated object</returns>
        public List<Entity> GetEntity(ValteMex.InformationService.Linq.SwisContext ctx)
        {
            if (ctx == null) throw new ArgumentNullException("ctx");
            if (String.IsNullOrEmpty(this.Uri)) throw new ArgumentNullException("Uri");
            // Matches entities through their Verbs navigation against this verb's Uri and runs the
            // query at once.
            var temp = (from p in ctx.Entity<Entity>() where p.Verbs.Uri == Uri select p).ToList();
            _Entity = CastCollection<object >(temp);
            return temp;
        }
        #endregion Navigation properties

        #region Methods

        /// <summary>
        /// Creates and saves the model, returns the saved model
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="entityToCreate">entity to be create</param>
        public static Verb Create(SwisContext db, Verb entityToCreate)
        {
            // The type string must equal the Entity attribute value. The returned model comes from
            // the helper.
            return SwisEntity.Create<Verb>(db, "Metadata.Verb", entityToCreate);
        }

        /// <summary>
        /// Creates and saves the model, returns the saved model
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <returns>model</returns>
        public Verb Create(SwisContext db)
        {
            return SwisEntity.Create<Verb>(db, "Metadata.Verb", this);
        }

        /// <summary>
        /// Returns the model defined by Uri
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="Uri">string uri of the model to retrieve</param>
        /// <returns>model defined the by the passed Uri</returns>
        public static Verb Read(SwisContext db, string Uri)
        {
            // The Uri parameter hides the inherited property, so the argument is what gets read.
            return SwisEntity.Read<Verb>(db, Uri);
        }

        /// <summary>
        /// Returns the model defined by this.Uri
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <returns>model defined the by this.Uri</returns>
        public Verb Read(SwisContext db)
        {
            return SwisEntity.Read<Verb>(db, Uri);
        }

        /// <summary>
        /// Updates the given model for all properties, or the properties included in <paramref name="propertySet"/>
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="entityToUpdate">entity to update</param>
        /// <param name="propertySet">propertySet to use in the update</param>
        public static void Update(SwisContext db, Verb entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet sends every property. Otherwise the update is limited to the
            // named ones.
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
        public static void Delete(SwisContext db, Verb entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Deletes all the models in <paramref name="entitiesToDelete"/> array
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="entitiesToDelete">entities to delete</param>
        public static void BulkDelete(SwisContext db, Verb[] entitiesToDelete)
        {
            // Deletes every entity in the array in a single helper call.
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
