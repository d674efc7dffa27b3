/*
 * Models an Orion.EngineProperties record as an entity with four scalar properties and links to
 * Engines. The constructor fills propertyMapping, which pairs each property name with a
 * dbo.EngineProperties column string. Each setter hands the new value to SetValue before storing
 * it in its backing field. GetEngine queries the context and keeps the result in the field that
 * AssociatedEngine reads. The create, read, update and delete methods all forward to SwisEntity,
 * in static and instance forms.
 */
using System;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.Plugins.OLM.System;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.EngineProperties")]
    public class EngineProperties : Entity, ISwisEntity
    {
        public EngineProperties()
        {
            // Keys are the property names used below; values are the matching column strings, one
            // entry for each of the four scalar properties.
            propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
                {"EngineID", "dbo.EngineProperties.EngineID"},
                {"PropertyName", "dbo.EngineProperties.PropertyName"},
                {"PropertyType", "dbo.EngineProperties.PropertyType"},
                {"PropertyValue", "dbo.EngineProperties.PropertyValue"}
            };
        }

        #region Immediate Properties

        int? _EngineID;
        /// <summary>
        /// EngineID and PropertyName both carry Key = true, so a record is identified by the pair
        /// rather than by either one alone.
        /// </summary>
        [Property("EngineID", Key = true)]
        public int? EngineID
        {
            get { return _EngineID; }
            set
            {
                // SetValue receives the value before the field changes, so the backing field is
                // only updated once that call returns without throwing.
                SetValue("EngineID", value);
                _EngineID = value;
            }
        }

        string _PropertyName;
        [Property("PropertyName", Key = true)]
        public string PropertyName
        {
            get { return _PropertyName; }
            set
            {
                SetValue("PropertyName", value);
                _PropertyName = value;
            }
        }

        string _PropertyType;
        [Property("PropertyType")]
        public string PropertyType
        {
            get { return _PropertyType; }
            set
            {
                SetValue("PropertyType", value);
                _PropertyType = value;
            }
        }

        string _PropertyValue;
        [Property("PropertyValue")]
        public string PropertyValue
        {
            get { return _PropertyValue; }
            set
            {
                SetValue("PropertyValue", value);
                _PropertyValue = value;
            }
        }

        #endregion

        #region Navigation Properties

        [Property("Engine", NavigationProperty = true)]
        public Engines Engine { get; set;}

        /// <summary>
        /// Within this class only GetEngine assigns this list, so AssociatedEngine returns whatever
        /// that call last stored.
        /// </summary>
        global::System.Collections.Generic.List<object> _Engine;
        [Property("AssociatedEngine", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<Engines> AssociatedEngine
        {
            get
            {
                var list = CastCollection<Engines>(_Engine);
                // A null list from CastCollection gives null rather than an empty list, and a
                // non-null one is copied into a new List on each read.
                return list != null ? global::System.Linq.Enumerable.ToList(list) : null;
            }
        }

        public global::System.Collections.Generic.List<Engines> GetEngine(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            // The query filters on this instance's Uri, so an entity without a Uri cannot be
            // matched and is rejected first.
            if (string.IsNullOrEmpty(Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            // ToList runs the query right away, so the cached list and the returned list hold the
            // same engines.
            var entities = global::System.Linq.Enumerable.ToList(global::System.Linq.Queryable.Where(ctx.Entity<Engines>(),
                p => p.EngineProperties.Uri == Uri));
            _Engine = CastCollection<object>(entities);
            return entities;
        }

        #endregion

        #region CRUD Operations

        public static EngineProperties Create(SwisContext db, EngineProperties entityToCreate)
        {
            // The type name passed here matches the EntityAttribute on the class.
            return SwisEntity.Create<EngineProperties>(db, "Orion.EngineProperties", entityToCreate);
        }

        public EngineProperties Create(SwisContext db)
        {
            return SwisEntity.Create<EngineProperties>(db, "Orion.EngineProperties", this);
        }

        public static EngineProperties Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<EngineProperties>(db, Uri);
        }

        public EngineProperties Read(SwisContext db)
        {
            return SwisEntity.Read<EngineProperties>(db, Uri);
        }

        /// <summary>
        /// A null propertySet is passed through unchanged, leaving SwisEntity to decide which
        /// properties are updated.
        /// </summary>
        public static void Update(SwisContext db, EngineProperties entityToUpdate,
            string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, EngineProperties entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, EngineProperties[] entitiesToDelete)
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
