/*
 * Gives the LINQ provider a typed class for the Orion.Dependencies entity, whose records carry
 * parent and child entity types, net object IDs and Uris, plus name, category and status flags.
 * The constructor fills the inherited propertyMapping with one entry per property. Each setter
 * passes the property name and new value to the base class through SetValue and then stores the
 * value in a private field, which the getter returns. The methods at the end do no work of their
 * own: they pass the SwisContext, the entity name and either this instance or a given one to
 * SwisEntity for create, read, update, delete, bulk delete and the RemoveDependencies verb.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins.Core.System;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    /// <summary>
    /// The name given to Entity is repeated as a literal in the Invoke and Create calls below, so a
    /// rename here has to be made in each of those calls too, or they will address a different
    /// entity from the one this attribute declares.
    /// </summary>
    [Entity("Orion.Dependencies")]
    public class Dependencies : global::ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public Dependencies()
        {
            // Runs on every construction and holds 16 entries, one for each property, in
            // alphabetical order. Each key is the name used in that property's Property attribute
            // and SetValue call, and each value is that name prefixed with "dbo.Dependencies.".
            // Because a collection initializer calls Add, a duplicated key would throw
            // ArgumentException when any instance is constructed, not only when a query is built.
            propertyMapping = new Dictionary<string, string>() { { "AutoManaged", "dbo.Dependencies.AutoManaged" }, { "Category", "dbo.Dependencies.Category" }, { "ChildEntityType", "dbo.Dependencies.ChildEntityType" }, { "ChildNetObjectID", "dbo.Dependencies.ChildNetObjectID" }, { "ChildUri", "dbo.Dependencies.ChildUri" }, { "DependencyId", "dbo.Dependencies.DependencyId" }, { "Description", "dbo.Dependencies.Description" }, { "EngineID", "dbo.Dependencies.EngineID" }, { "FoundAsAutoManaged", "dbo.Dependencies.FoundAsAutoManaged" }, { "IncludeInStatusCalculation", "dbo.Dependencies.IncludeInStatusCalculation" }, { "LastUpdateUTC", "dbo.Dependencies.LastUpdateUTC" }, { "Name", "dbo.Dependencies.Name" }, { "Owner", "dbo.Dependencies.Owner" }, { "ParentEntityType", "dbo.Dependencies.ParentEntityType" }, { "ParentNetObjectID", "dbo.Dependencies.ParentNetObjectID" }, { "ParentUri", "dbo.Dependencies.ParentUri" } };
        }

        /// <summary>
        /// Value-type properties in this class are declared Nullable, so a property that has never
        /// been set reads back as null rather than false or 0, and a null can also be assigned on
        /// purpose.
        /// </summary>
        private Nullable<bool> _AutoManaged;

        [Property("AutoManaged")]
        public Nullable<bool> AutoManaged
        {
            get
            {
                return this._AutoManaged;
            }

            set
            {
                // SetValue is called before the field is written. If SetValue throws, the field
                // keeps its old value and the getter goes on returning it. The same order is used
                // in every setter in this class.
                base.SetValue("AutoManaged", value);
                this._AutoManaged = value;
            }
        }
        private Nullable<int> _Category;

        [Property("Category")]
        public Nullable<int> Category
        {
            get
            {
                return this._Category;
            }

            set
            {
                base.SetValue("Category", value);
                this._Category = value;
            }
        }
        private string _ChildEntityType;

        [Property("ChildEntityType")]
        public string ChildEntityType
        {
            get
            {
                return this._ChildEntityType;
            }

            set
            {
                base.SetValue("ChildEntityType", value);
                this._ChildEntityType = value;
            }
        }
        private Nullable<int> _ChildNetObjectID;

        [Property("ChildNetObjectID")]
        public Nullable<int> ChildNetObjectID
        {
            get
            {
                return this._ChildNetObjectID;
            }

            set
            {
                base.SetValue("ChildNetObjectID", value);
                this._ChildNetObjectID = value;
            }
        }
        /// <summary>
        /// Uri here is System.Uri, so a value has to be a constructed Uri object; the setter does
        /// no parsing or validation of its own.
        /// </summary>
        private Uri _ChildUri;

        [Property("ChildUri")]
        public Uri ChildUri
        {
            get
            {
                return this._ChildUri;
            }

            set
            {
                base.SetValue("ChildUri", value);
                this._ChildUri = value;
            }
        }
        private Nullable<int> _DependencyId;

        /// <summary>
        /// DependencyId is the only property in this class flagged with Key = true.
        /// </summary>
        [Property("DependencyId", Key = true)]
        public Nullable<int> DependencyId
        {
            get
            {
                return this._DependencyId;
            }

            set
            {
                base.SetValue("DependencyId", value);
                this._DependencyId = value;
            }
        }
        private string _Description;

        [Property("Description")]
        public string Description
        {
            get
            {
                return this._Description;
            }

            set
            {
                base.SetValue("Description", value);
                this._Description = value;
            }
        }
        private Nullable<int> _EngineID;

        [Property("EngineID")]
        public Nullable<int> EngineID
        {
            get
            {
                return this._EngineID;
            }

            set
            {
                base.SetValue("EngineID", value);
                this._EngineID = value;
            }
        }
        private Nullable<bool> _FoundAsAutoManaged;

        [Property("FoundAsAutoManaged")]
        public Nullable<bool> FoundAsAutoManaged
        {
            get
            {
                return this._FoundAsAutoManaged;
            }

            set
            {
                base.SetValue("FoundAsAutoManaged", value);
                this._FoundAsAutoManaged = value;
            }
        }
        private Nullable<bool> _IncludeInStatusCalculation;

        [Property("IncludeInStatusCalculation")]
        public Nullable<bool> IncludeInStatusCalculation
        {
            get
            {
                return this._IncludeInStatusCalculation;
            }

            set
            {
                base.SetValue("IncludeInStatusCalculation", value);
                this._IncludeInStatusCalculation = value;
            }
        }
        /// <summary>
        /// The setter stores the DateTime exactly as given. Its Kind is not checked or converted
        /// here, so keeping the value in UTC is left to the caller.
        /// </summary>
        private Nullable<DateTime> _LastUpdateUTC;

        [Property("LastUpdateUTC")]
        public Nullable<DateTime> LastUpdateUTC
        {
            get
            {
                return this._LastUpdateUTC;
            }

            set
            {
                base.SetValue("LastUpdateUTC", value);
                this._LastUpdateUTC = value;
            }
        }
        private string _Name;

        [Property("Name")]
        public string Name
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
        private string _Owner;

        [Property("Owner")]
        public string Owner
        {
            get
            {
                return this._Owner;
            }

            set
            {
                base.SetValue("Owner", value);
                this._Owner = value;
            }
        }
        private string _ParentEntityType;

        [Property("ParentEntityType")]
        public string ParentEntityType
        {
            get
            {
                return this._ParentEntityType;
            }

            set
            {
                base.SetValue("ParentEntityType", value);
                this._ParentEntityType = value;
            }
        }
        private Nullable<int> _ParentNetObjectID;

        [Property("ParentNetObjectID")]
        public Nullable<int> ParentNetObjectID
        {
            get
            {
                return this._ParentNetObjectID;
            }

            set
            {
                base.SetValue("ParentNetObjectID", value);
                this._ParentNetObjectID = value;
            }
        }
        private Uri _ParentUri;

        [Property("ParentUri")]
        public Uri ParentUri
        {
            get
            {
                return this._ParentUri;
            }

            set
            {
                base.SetValue("ParentUri", value);
                this._ParentUri = value;
            }
        }
        /// <summary>
        /// T is the type the caller expects the verb to return, and the result of SwisEntity.Invoke
        /// is passed back unchanged. Called with no extra arguments, parameters is an empty array.
        /// Passing a single null gives a null array instead.
        /// </summary>
        public static T RemoveDependencies<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Dependencies", "RemoveDependencies", parameters);
        }

        /// <summary>
        /// Calls Invoke with object as the result type and discards the result. A call written
        /// without a type argument binds to this overload, since T cannot be inferred from the
        /// arguments.
        /// </summary>
        public static void RemoveDependencies(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Dependencies", "RemoveDependencies", parameters);
        }

        /// <summary>
        /// The static form creates the entity it is given, while the instance form creates this
        /// one. Both return whatever SwisEntity.Create gives back.
        /// </summary>
        public static Dependencies Create(SwisContext db, Dependencies entityToCreate)
        {
            return SwisEntity.Create(db, "Orion.Dependencies", entityToCreate);
        }

        public Dependencies Create(SwisContext db)
        {
            return SwisEntity.Create(db, "Orion.Dependencies", this);
        }

        /// <summary>
        /// The parameter named Uri is a string and shadows the System.Uri type inside this method.
        /// </summary>
        public static Dependencies Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Dependencies>(db, Uri);
        }

        /// <summary>
        /// Reads by the entity's own Uri member, not by ChildUri or ParentUri, so the result
        /// depends on that member having been set on this instance.
        /// </summary>
        public Dependencies Read(SwisContext db)
        {
            return SwisEntity.Read<Dependencies>(db, this.Uri);
        }

        /// <summary>
        /// When the caller leaves propertySet out, null is passed through to SwisEntity.Update
        /// unchanged. Any filtering by property name happens there.
        /// </summary>
        public static void Update(SwisContext db, Dependencies entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, Dependencies entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Passes the whole array in a single call instead of looping over Delete.
        /// </summary>
        public static void BulkDelete(SwisContext db, Dependencies[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// Deletes this instance through the same SwisEntity.Delete call as the static overload.
        /// </summary>
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
