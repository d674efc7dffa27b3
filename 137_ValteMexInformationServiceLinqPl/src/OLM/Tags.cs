/*
 * Describes the Orion.OLM.Tags entity, maps its properties onto columns of
 * dbo.OrionLog_LogEntryTag, and wraps create, read, update and delete calls to SwisEntity. Each
 * property setter hands the property name and new value to SetValue before storing it in its
 * backing field. GetEvents queries the LogEntry entities whose Tags.Uri matches this tag's Uri and
 * caches them in _Events. AssociatedEvents reads only that cache, so it reflects the last
 * GetEvents call rather than querying on its own.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Linq;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins.OLM.System;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM
{
    [EntityAttribute("Orion.OLM.Tags")]
    public class Tags : Entity, ISwisEntity
    {
        private global::System.Nullable<byte> _ColorIndex;
        private global::System.Nullable<short> _LogEntryTagID;
        private String _Name;
        /// <summary>
        /// Holds the LogEntry results of the last GetEvents call as plain objects; nothing else in
        /// this class assigns it.
        /// </summary>
        private List<Object> _Events;

        public Tags()
        {
            // Each key is a property name used by SetValue and PropertyAttribute, and each value
            // is the column it maps to.
            this.propertyMapping = new Dictionary<String,String>
            {
                {"ColorIndex", "dbo.OrionLog_LogEntryTag.ColorIndex"},
                {"LogEntryTagID", "dbo.OrionLog_LogEntryTag.LogEntryTagID"},
                {"Name", "dbo.OrionLog_LogEntryTag.Name"},
            };
        }
    
        [PropertyAttribute("ColorIndex")]
        public global::System.Nullable<byte> ColorIndex
        {
            get
            {
                return this._ColorIndex;
            }
            
            set
            {
                SetValue("ColorIndex", value);
                this._ColorIndex = value;
            }
        }
    
        /// <summary>
        /// Key=true marks this as the entity's key property.
        /// </summary>
        [PropertyAttribute("LogEntryTagID", Key=true)]
        public global::System.Nullable<short> LogEntryTagID
        {
            get
            {
                return this._LogEntryTagID;
            }
            
            set
            {
                SetValue("LogEntryTagID", value);
                this._LogEntryTagID = value;
            }
        }
    
        ///<summary>
        ///<para>Name (String)</para>
        ///</summary>
        [PropertyAttribute("Name")]
        public String Name
        {
            get
            {
                return this._Name;
            }
            
            set
            {
                SetValue("Name", value);
                this._Name = value;
            }
        }
    
        [PropertyAttribute("Events", NavigationProperty=true)]
        public LogEntry Events { get; set; }

        [PropertyAttribute("AssociatedEvents", NavigationPropertyCollection = true)]
        public List<LogEntry> AssociatedEvents
        {
            get
            {
                // Converts the cached objects back to LogEntry; when the cast gives null the
                // getter returns null, otherwise a new list copied with ToList.
                var result = CastCollection<LogEntry>(this._Events);
                if (result != null)
                {
                    return result.ToList();
                }

                return null;
            }
        }

        ///<summary>
        ///<para>Gets the associated events with provided context.</para>
        ///</summary>
        public List<LogEntry> GetEvents(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }

            // Both a null and an empty Uri raise ArgumentNullException, because the query below
            // needs a Uri to match against.
            if (string.IsNullOrEmpty(Uri))
            {
                throw new ArgumentNullException("Uri");
            }

            // ToList runs the query at once, so the cache and the returned list hold the same
            // fetched results.
            var result =
                ctx.Entity<LogEntry>()
                    .Where(p => p.Tags.Uri == this.Uri)
                    .ToList();

            _Events = CastCollection<object>(result); 
            return result;
        }

        ///<summary>
        ///<para>Creates a new Tags entity.</para>
        ///</summary>
        public static Tags Create(SwisContext db, Tags entityToCreate) { return SwisEntity.Create(db, "Orion.OLM.Tags", entityToCreate); }
        /// <summary>
        /// Passes this instance under the same entity name as EntityAttribute, "Orion.OLM.Tags".
        /// </summary>
        public Tags Create(SwisContext db)
        { 
            return SwisEntity.Create(db, "Orion.OLM.Tags", this);
        }

        ///<summary>
        ///<para>Retrieves the specified entity instance.</para>
        ///</summary>
        public static Tags Read(SwisContext db, String Uri) { return SwisEntity.Read<Tags>(db, Uri); }
        public Tags Read(SwisContext db)
        { 
            // Uses this instance's own Uri to choose the record.
            return SwisEntity.Read<Tags>(db, Uri);
        }

        ///<summary>
        ///<para>Updates an existing Tags entity.</para>
        ///</summary>
        public static void Update(SwisContext db, Tags entityToUpdate, string[] propertySet = null) { SwisEntity.Update(db, entityToUpdate, propertySet); }
        /// <summary>
        /// propertySet defaults to null and is passed to SwisEntity.Update unchanged.
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        { 
            SwisEntity.Update(db, this, propertySet);
        }

        ///<summary>
        ///<para>Deletes an existing Tags entity.</para>
        ///</summary>
        public static void Delete(SwisContext db, Tags entityToDelete) { SwisEntity.Delete(db, entityToDelete); }
        /// <summary>
        /// Hands the whole array to SwisEntity.BulkDelete in one call instead of deleting the
        /// entities one by one.
        /// </summary>
        public static void BulkDelete(SwisContext db, Tags[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        public void Delete(SwisContext db)
        { 
            SwisEntity.Delete(db, this);
        }

    }
}
