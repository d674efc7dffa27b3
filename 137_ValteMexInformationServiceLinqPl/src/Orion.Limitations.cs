using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    /// <summary>
    /// Client-side view of Orion.Limitations. Besides the standard calls, it exposes the service
    /// verbs CreateLimitation, DeleteLimitation and UpdateLimitation.
    /// </summary>
    [EntityAttribute("Orion.Limitations")]
    public class Limitations : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ValteMex.InformationService.Linq.ISwisEntity
    {
        /// <summary>
        /// Unlike the other entities in these files, each key here maps to the bare property name,
        /// with no table or entity prefix.
        /// </summary>
        public Limitations()
        {
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>() { { "Definition", "Definition" }, { "LimitationID", "LimitationID" }, { "LimitationTypeID", "LimitationTypeID" }, { "WhereClause", "WhereClause" } };
        }

        /// <summary>
        /// Definition and WhereClause are stored and sent as plain strings. The client does not
        /// parse or check either one.
        /// </summary>
        private string _Definition;
        [PropertyAttribute("Definition")]
        public string Definition
        {
            get { return _Definition; }
            set
            {
                // Each setter here calls SetValue and then stores the field that the getter reads.
                // Keep the attribute, SetValue and mapping names identical.
                this.SetValue("Definition", value);;
                _Definition = value;
            }
        }
        private int? _LimitationID;
        /// <summary>
        /// LimitationID is the key. It is null on a new client instance until the service assigns
        /// it.
        /// </summary>
        [PropertyAttribute("LimitationID", Key = true)]
        public int? LimitationID
        {
            get { return _LimitationID; }
            set
            {
                this.SetValue("LimitationID", value);;
                _LimitationID = value;
            }
        }
        /// <summary>
        /// LimitationTypeID is a raw nullable int with no client-side range check.
        /// </summary>
        private int? _LimitationTypeID;
        [PropertyAttribute("LimitationTypeID")]
        public int? LimitationTypeID
        {
            get { return _LimitationTypeID; }
            set
            {
                this.SetValue("LimitationTypeID", value);;
                _LimitationTypeID = value;
            }
        }
        private string _WhereClause;
        [PropertyAttribute("WhereClause")]
        public string WhereClause
        {
            get { return _WhereClause; }
            set
            {
                this.SetValue("WhereClause", value);;
                _WhereClause = value;
            }
        }


        /// <summary>
        /// Invokes CreateLimitation
        /// </summary>
        /// <param name="db">SwisContext object set up to make requests on.</param>
        /// <param name="parameters">parameters of CreateLimitation</param>
        public static T CreateLimitation<T>(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
        {
            // The CreateLimitation verb is separate from the generic Create further down. It takes
            // positional parameters, which are passed through unchecked and in order, and returns
            // the result converted to T.
            return SwisEntity.Invoke<T>(db, "Orion.Limitations", "CreateLimitation", parameters);
        }

        /// <summary>
        /// Invokes CreateLimitation
        /// </summary>
        /// <param name="db">SwisContext object set up to make requests on.</param>
        /// <param name="parameters">parameters of CreateLimitation</param>
        public static void CreateLimitation(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
        {
            // Same verb with the result discarded, through an object result type.
            SwisEntity.Invoke<object>(db, "Orion.Limitations", "CreateLimitation", parameters);
        }
        /// <summary>
        /// Invokes DeleteLimitation
        /// </summary>
        /// <param name="db">SwisContext object set up to make requests on.</param>
        /// <param name="parameters">parameters of DeleteLimitation</param>
        public static T DeleteLimitation<T>(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
        {
            // Calls the DeleteLimitation verb with the given parameters. This is separate from the
            // Delete and BulkDelete methods, which go by Uri.
            return SwisEntity.Invoke<T>(db, "Orion.Limitations", "DeleteLimitation", parameters);
        }

        /// <summary>
        /// Invokes DeleteLimitation
        /// </summary>
        /// <param name="db">SwisContext object set up to make requests on.</param>
        /// <param name="parameters">parameters of DeleteLimitation</param>
        public static void DeleteLimitation(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
        {
            // Same verb with the result discarded.
            SwisEntity.Invoke<object>(db, "Orion.Limitations", "DeleteLimitation", parameters);
        }
        /// <summary>
        /// Invokes UpdateLimitation
        /// </summary>
        /// <param name="db">SwisContext object set up to make requests on.</param>
        /// <param name="parameters">parameters of UpdateLimitation</param>
        public static T UpdateLimitation<T>(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
        {
            // Calls the UpdateLimitation verb with positional parameters. This is separate from
            // Update, which sends a whole entity identified by its Uri.
            return SwisEntity.Invoke<T>(db, "Orion.Limitations", "UpdateLimitation", parameters);
        }

        /// <summary>
        /// Invokes UpdateLimitation
        /// </summary>
        /// <param name="db">SwisContext object set up to make requests on.</param>
        /// <param name="parameters">parameters of UpdateLimitation</param>
        public static void UpdateLimitation(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters)
        {
            // Same verb with the result discarded.
            SwisEntity.Invoke<object>(db, "Orion.Limitations", "UpdateLimitation", parameters);
        }
        /// <summary>
        ///  Inserts a new instance of an ISwisEntity type into a SWIS source.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToCreate"> instance to insert into the Information Service.</param>
        /// <returns>A Limitations instance created by the Information Service with server-initialized properties set.</returns>
        public static Limitations Create(ValteMex.InformationService.Linq.SwisContext db, Limitations entityToCreate)
        {
            // The entity name must match the EntityAttribute on this class.
            return SwisEntity.Create<Limitations>(db, "Orion.Limitations", entityToCreate);
        }
        /// <summary>
        /// Inserts a new instance of an ISwisEntity type into a SWIS source.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <returns>A Limitations instance created by the Information Service with server-initialized properties set.</returns>
        public Limitations Create(ValteMex.InformationService.Linq.SwisContext db)
        {
            // Sends this instance. The created entity comes back as a new object.
            return SwisEntity.Create<Limitations>(db, "Orion.Limitations", this);
        }
        /// <summary>
        ///  Selects an instance of Limitations from the SWIS, based on its URI.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="Uri">the URI of the instance to read</param>
        public static Limitations Read(ValteMex.InformationService.Linq.SwisContext db, string Uri)
        {
            return SwisEntity.Read<Limitations>(db, Uri);
        }
        /// <summary>
        ///  Selects this instance of Limitations from the SWIS.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        public Limitations Read(ValteMex.InformationService.Linq.SwisContext db)
        {
            // Requires this instance's Uri to be set.
            return SwisEntity.Read<Limitations>(db, this.Uri);
        }
        /// <summary>
        ///  Updates a Limitations instance in the SWIS, identified by URI. The complete content of the given entity replaces the existing Limitations.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToUpdate">the Limitations object to update in the SWIS. Its URI identifies the instance to replace.</param>
        /// <param name="propertySet">an optional parameter to specify the PropertySet to update (should be null)</param>
        public static void Update(ValteMex.InformationService.Linq.SwisContext db, Limitations entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet is the default and is passed on unchanged.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        /// <summary>
        ///  Updates the Limitations instance in the SWIS. It is identified by the Uri property of this instance. The complete content of the given entity replaces the existing Limitations.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="propertySet">an optional parameter to specify the PropertySet to update (should be null)</param>
        public void Update(ValteMex.InformationService.Linq.SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        ///  Deletes a Limitations instance in the SWIS, identified by URI.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToDelete">the Limitations instance to delete</param>
        public static void Delete(ValteMex.InformationService.Linq.SwisContext db, Limitations entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        /// <summary>
        /// Delete all items from an enumerable list of Limitations from the SWIS
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests.</param>
        /// <param name="entitiesToDelete">the items to be deleted</param>
        public static void BulkDelete(ValteMex.InformationService.Linq.SwisContext db, Limitations[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        /// <summary>
        ///  Deletes this Limitations instance from the SWIS.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        public void Delete(ValteMex.InformationService.Linq.SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
