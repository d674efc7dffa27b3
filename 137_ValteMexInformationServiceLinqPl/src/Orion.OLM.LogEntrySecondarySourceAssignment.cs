/*
 * Declares six entity classes that map typed properties onto database columns and forward create,
 * read, update and delete calls to the static SwisEntity helpers together with a SwisContext. Each
 * constructor fills the inherited propertyMapping dictionary, pairing a property name with a
 * schema-qualified column. Each mapped scalar property's setter hands its name and new value to
 * SetValue before storing the value in its backing field. Three classes also expose related data:
 * a GetX method runs a LINQ query over ctx.Entity<T>() that matches a navigation Uri against this
 * instance's Uri, caches the rows as objects, and an AssociatedX property casts that cache back
 * when read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    namespace OLM
    {
        /// <summary>
        /// Links one log entry to one secondary source by their IDs. Neither property carries Key =
        /// true, unlike both IDs of LogProfileAgentAssignment.
        /// </summary>
        [EntityAttribute("Orion.OLM.LogEntrySecondarySourceAssignment")]
        public class LogEntrySecondarySourceAssignment : System.Entity, ISwisEntity
        {
            /// <summary>
            /// Backing fields are written only by the setters below, after SetValue has been
            /// called, so reading a property never touches a context or database.
            /// </summary>
            private long _LogEntryID;
            private int _LogEntrySecondarySourceID;

            public LogEntrySecondarySourceAssignment()
            {
                // Keys repeat the PropertyAttribute names and the strings given to SetValue, and
                // the values name columns of a single table; renaming a property in one of these
                // places but not the others leaves them out of step.
                propertyMapping = new Dictionary<string, string>
                    {
                        {"LogEntryID","dbo.OrionLog_LogEntrySecondarySourceAssignment.LogEntryID"},
                        {"LogEntrySecondarySourceID","dbo.OrionLog_LogEntrySecondarySourceAssignment.LogEntrySecondarySourceID"}
                    };
            }

            [PropertyAttribute("LogEntryID")]
            public long LogEntryID
            {
                get
                {
                    return _LogEntryID;
                }

                set
                {
                    // SetValue runs before the field is assigned, so anything it reads back
                    // through the getter still sees the previous value.
                    SetValue("LogEntryID", value);

                   _LogEntryID = value;
                }
            }

            [PropertyAttribute("LogEntrySecondarySourceID")]
            public int LogEntrySecondarySourceID
            {
                get
                {
                    return _LogEntrySecondarySourceID;
                }

                set
                {
                    // Same order as in LogEntryID: SetValue first, then the backing field.
                    SetValue("LogEntrySecondarySourceID", value);

                   _LogEntrySecondarySourceID = value;
                }
            }

            #region Read, Create, Update, Delete

            /// <summary>
            /// The entity name is passed here as a literal that repeats the EntityAttribute value,
            /// while Read, Update and Delete rely on the Uri or the instance alone, so a rename
            /// must change both strings.
            /// </summary>
            public static LogEntrySecondarySourceAssignment Create(SwisContext db, LogEntrySecondarySourceAssignment entityToCreate)
            {
                return SwisEntity.Create<LogEntrySecondarySourceAssignment>(db, "Orion.OLM.LogEntrySecondarySourceAssignment", entityToCreate);
            }

            /// <summary>
            /// Instance form of Create that sends this object itself as the entity to create.
            /// </summary>
            public LogEntrySecondarySourceAssignment Create(SwisContext db)
            {
                return SwisEntity.Create<LogEntrySecondarySourceAssignment>(db, "Orion.OLM.LogEntrySecondarySourceAssignment", this);
            }

            /// <summary>
            /// Static, so Uri here is always the caller's argument; no instance state takes part in
            /// the lookup.
            /// </summary>
            public static LogEntrySecondarySourceAssignment Read(SwisContext db, string Uri)
            {
                return SwisEntity.Read<LogEntrySecondarySourceAssignment>(db, Uri);
            }

            /// <summary>
            /// Uses this instance's inherited Uri as the lookup key and returns what
            /// SwisEntity.Read yields; this method itself assigns nothing to the current object's
            /// fields.
            /// </summary>
            public LogEntrySecondarySourceAssignment Read(SwisContext db)
            {
                return SwisEntity.Read<LogEntrySecondarySourceAssignment>(db, Uri);
            }

            /// <summary>
            /// propertySet defaults to null and is forwarded unchanged, so what a null or empty
            /// array means is decided entirely by SwisEntity.Update.
            /// </summary>
            public static void Update(SwisContext db, LogEntrySecondarySourceAssignment entityToUpdate, string[] propertySet = null)
            {
                SwisEntity.Update(db, entityToUpdate, propertySet);
            }

            public void Update(SwisContext db, string[] propertySet = null)
            {
                SwisEntity.Update(db, this, propertySet);
            }

            public static void Delete(SwisContext db, LogEntrySecondarySourceAssignment entityToDelete)
            {
                SwisEntity.Delete(db, entityToDelete);
            }

            /// <summary>
            /// Hands the whole array to SwisEntity.BulkDelete in one call instead of calling Delete
            /// once for each element.
            /// </summary>
            public static void BulkDelete(SwisContext db, LogEntrySecondarySourceAssignment[] entitiesToDelete)
            {
                SwisEntity.BulkDelete(db, entitiesToDelete);
            }

            /// <summary>
            /// Instance form of Delete that passes this object.
            /// </summary>
            public void Delete(SwisContext db)
            {
                SwisEntity.Delete(db, this);
            }

            #endregion
        }

        /// <summary>
        /// Describes a secondary source by Identity and Label, keyed by LogEntrySecondarySourceID,
        /// the same ID that LogEntrySecondarySourceAssignment stores. The entity name is plural
        /// while the mapped table name is singular.
        /// </summary>
        [EntityAttribute("Orion.OLM.LogEntrySecondarySources")]
        public class LogEntrySecondarySources : System.Entity, ISwisEntity
        {
            private string _Identity;
            private string _Label;
            /// <summary>
            /// Nullable, unlike the non-nullable int ID in LogEntrySecondarySourceAssignment, so an
            /// instance can exist with no key value set.
            /// </summary>
            private int? _LogEntrySecondarySourceID;

            public LogEntrySecondarySources()
            {
                propertyMapping = new Dictionary<string, string>
                    {
                        {"Identity","dbo.OrionLog_LogEntrySecondarySource.Identity"},
                        {"Label","dbo.OrionLog_LogEntrySecondarySource.Label"},
                        {"LogEntrySecondarySourceID","dbo.OrionLog_LogEntrySecondarySource.LogEntrySecondarySourceID"}
                    };
            }

            [PropertyAttribute("Identity")]
            public string Identity
            {
                get
                {
                    return _Identity;
                }

                set
                {
                    SetValue("Identity", value);

                   _Identity = value;
                }
            }

            [PropertyAttribute("Label")]
            public string Label
            {
                get
                {
                    return _Label;
                }

                set
                {
                    SetValue("Label", value);

                   _Label = value;
                }
            }

            /// <summary>
            /// Key = true marks this ID as the class's key property; it is the only property here
            /// with that flag.
            /// </summary>
            [PropertyAttribute("LogEntrySecondarySourceID", Key = true)]
            public int? LogEntrySecondarySourceID
            {
                get
                {
                    return _LogEntrySecondarySourceID;
                }

                set
                {
                    SetValue("LogEntrySecondarySourceID", value);

                   _LogEntrySecondarySourceID = value;
                }
            }

            #region Navigation properties

            /// <summary>
            /// Plain auto-property: setting it bypasses SetValue and has no link to the _Events
            /// cache or to AssociatedEvents.
            /// </summary>
            [PropertyAttribute("Events", NavigationProperty = true)]
            public LogEntry Events { get; set; }

            /// <summary>
            /// Read-only view of the cache that GetEvents fills. Enumerable.ToList builds a new
            /// list on every read, so adding to or removing from the returned list leaves the cache
            /// unchanged. Until GetEvents has run, _Events is null, and the ?. yields null whenever
            /// CastCollection returns null.
            /// </summary>
            [PropertyAttribute("AssociatedEvents", NavigationPropertyCollection = true)]
            public List<LogEntry> AssociatedEvents
            {
                get
                {
                    return CastCollection<LogEntry>(_Events)?.ToList();
                }
            }

            /// <summary>
            /// Held as List&lt;object&gt;, so the same field type serves any navigation target;
            /// AssociatedEvents casts it back to LogEntry.
            /// </summary>
            private List<object> _Events;

            /// <summary>
            /// ctx is checked before Uri, so a call with a null context and an empty Uri reports
            /// ctx. A null or empty Uri is reported as ArgumentNullException too, even though Uri
            /// is not a parameter.
            /// </summary>
            public List<LogEntry> GetEvents(SwisContext ctx)
            {
                if (ctx == null)
                    throw new ArgumentNullException("ctx");

                if (string.IsNullOrEmpty(Uri))
                    throw new ArgumentNullException("Uri");

                // ToList runs the query at once. A log entry matches when its SecondarySources
                // navigation Uri equals this source's Uri, so a source that no entry points to
                // yields an empty list, not null.
                List<LogEntry> result = (from p in ctx.Entity<LogEntry>()
                   where p.SecondarySources.Uri == this.Uri
                   select p).ToList();

                // Each call replaces the earlier cache completely, so AssociatedEvents reflects
                // only the most recent query.
                _Events = CastCollection<object>(result);

                return result;
            }

            #endregion

            #region Read, Create, Update, Delete

            public static LogEntrySecondarySources Create(SwisContext db, LogEntrySecondarySources entityToCreate)
            {
                return SwisEntity.Create<LogEntrySecondarySources>(db, "Orion.OLM.LogEntrySecondarySources", entityToCreate);
            }

            public LogEntrySecondarySources Create(SwisContext db)
            {
                return SwisEntity.Create<LogEntrySecondarySources>(db, "Orion.OLM.LogEntrySecondarySources", this);
            }

            public static LogEntrySecondarySources Read(SwisContext db, string Uri)
            {
                return SwisEntity.Read<LogEntrySecondarySources>(db, Uri);
            }

            public LogEntrySecondarySources Read(SwisContext db)
            {
                return SwisEntity.Read<LogEntrySecondarySources>(db, Uri);
            }

            public static void Update(SwisContext db, LogEntrySecondarySources entityToUpdate, string[] propertySet = null)
            {
                SwisEntity.Update(db, entityToUpdate, propertySet);
            }

            public void Update(SwisContext db, string[] propertySet = null)
            {
                SwisEntity.Update(db, this, propertySet);
            }

            public static void Delete(SwisContext db, LogEntrySecondarySources entityToDelete)
            {
                SwisEntity.Delete(db, entityToDelete);
            }

            public static void BulkDelete(SwisContext db, LogEntrySecondarySources[] entitiesToDelete)
            {
                SwisEntity.BulkDelete(db, entitiesToDelete);
            }

            public void Delete(SwisContext db)
            {
                SwisEntity.Delete(db, this);
            }

            #endregion
        }

        /// <summary>
        /// Links one log entry to one tag by their IDs; as in LogEntrySecondarySourceAssignment,
        /// neither property carries Key = true.
        /// </summary>
        [EntityAttribute("Orion.OLM.LogEntryTagAssignment")]
        public class LogEntryTagAssignment : System.Entity, ISwisEntity
        {
            private long _LogEntryID;
            /// <summary>
            /// short, so tag IDs are limited to the range -32768 to 32767, while LogEntryID is a
            /// long.
            /// </summary>
            private short _LogEntryTagID;

            public LogEntryTagAssignment()
            {
                // Both entries point at the same assignment table; keys must match the
                // PropertyAttribute and SetValue names.
                propertyMapping = new Dictionary<string, string>
                    {
                        {"LogEntryID","dbo.OrionLog_LogEntryTagAssignment.LogEntryID"},
                        {"LogEntryTagID","dbo.OrionLog_LogEntryTagAssignment.LogEntryTagID"}
                    };
            }

            [PropertyAttribute("LogEntryID")]
            public long LogEntryID
            {
                get
                {
                    return _LogEntryID;
                }

                set
                {
                    SetValue("LogEntryID", value);

                   _LogEntryID = value;
                }
            }

            [PropertyAttribute("LogEntryTagID")]
            public short LogEntryTagID
            {
                get
                {
                    return _LogEntryTagID;
                }

                set
                {
                    // SetValue is given the short value before the field is set, matching the
                    // order used by every other scalar setter.
                    SetValue("LogEntryTagID", value);

                   _LogEntryTagID = value;
                }
            }

            #region Read, Create, Update, Delete

            /// <summary>
            /// Entity-name literal repeats the EntityAttribute value above.
            /// </summary>
            public static LogEntryTagAssignment Create(SwisContext db, LogEntryTagAssignment entityToCreate)
            {
                return SwisEntity.Create<LogEntryTagAssignment>(db, "Orion.OLM.LogEntryTagAssignment", entityToCreate);
            }

            public LogEntryTagAssignment Create(SwisContext db)
            {
                return SwisEntity.Create<LogEntryTagAssignment>(db, "Orion.OLM.LogEntryTagAssignment", this);
            }

            /// <summary>
            /// Static read keyed solely by the Uri argument.
            /// </summary>
            public static LogEntryTagAssignment Read(SwisContext db, string Uri)
            {
                return SwisEntity.Read<LogEntryTagAssignment>(db, Uri);
            }

            public LogEntryTagAssignment Read(SwisContext db)
            {
                return SwisEntity.Read<LogEntryTagAssignment>(db, Uri);
            }

            /// <summary>
            /// Forwards propertySet, null by default, untouched to SwisEntity.Update.
            /// </summary>
            public static void Update(SwisContext db, LogEntryTagAssignment entityToUpdate, string[] propertySet = null)
            {
                SwisEntity.Update(db, entityToUpdate, propertySet);
            }

            public void Update(SwisContext db, string[] propertySet = null)
            {
                SwisEntity.Update(db, this, propertySet);
            }

            public static void Delete(SwisContext db, LogEntryTagAssignment entityToDelete)
            {
                SwisEntity.Delete(db, entityToDelete);
            }

            /// <summary>
            /// One BulkDelete call for the whole array.
            /// </summary>
            public static void BulkDelete(SwisContext db, LogEntryTagAssignment[] entitiesToDelete)
            {
                SwisEntity.BulkDelete(db, entitiesToDelete);
            }

            public void Delete(SwisContext db)
            {
                SwisEntity.Delete(db, this);
            }

            #endregion
        }

        /// <summary>
        /// Log entry type whose properties are mapped onto the OrionLog_LogEntrySource table, not a
        /// table named after the entity; the key property LogEntryTypeID reads the LogEntrySourceID
        /// column.
        /// </summary>
        [EntityAttribute("Orion.OLM.LogEntryType")]
        public class LogEntryType : System.Entity, ISwisEntity
        {
            /// <summary>
            /// bool and int fields default to false and 0, so an unset DetailPageEnabled or
            /// RetentionPeriodInDays is indistinguishable from an explicit false or 0.
            /// </summary>
            private bool _DetailPageEnabled;
            private int? _LogEntryTypeID;
            private string _Name;
            private int _RetentionPeriodInDays;
            private string _Type;

            public LogEntryType()
            {
                // DisplayName and Name are different keys mapped to the same Name column. Because
                // the keys differ, the collection initializer does not throw a duplicate-key
                // exception.
                propertyMapping = new Dictionary<string, string>
                    {
                        {"DetailPageEnabled","dbo.OrionLog_LogEntrySource.DetailPageEnabled"},
                        {"DisplayName","dbo.OrionLog_LogEntrySource.Name"},
                        {"LogEntryTypeID","dbo.OrionLog_LogEntrySource.LogEntrySourceID"},
                        {"Name","dbo.OrionLog_LogEntrySource.Name"},
                        {"RetentionPeriodInDays","dbo.OrionLog_LogEntrySource.RetentionPeriodInDays"},
                        {"Type","dbo.OrionLog_LogEntrySource.Type"}
                    };
            }

            [PropertyAttribute("DetailPageEnabled")]
            public bool DetailPageEnabled
            {
                get
                {
                    return _DetailPageEnabled;
                }

                set
                {
                    SetValue("DetailPageEnabled", value);

                   _DetailPageEnabled = value;
                }
            }

            /// <summary>
            /// Only property with Key = true; nullable so it can be left unset.
            /// </summary>
            [PropertyAttribute("LogEntryTypeID", Key = true)]
            public int? LogEntryTypeID
            {
                get
                {
                    return _LogEntryTypeID;
                }

                set
                {
                    SetValue("LogEntryTypeID", value);

                   _LogEntryTypeID = value;
                }
            }

            [PropertyAttribute("Name")]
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

            [PropertyAttribute("RetentionPeriodInDays")]
            public int RetentionPeriodInDays
            {
                get
                {
                    return _RetentionPeriodInDays;
                }

                set
                {
                    // Non-nullable int passed to SetValue; negative values are not rejected here.
                    SetValue("RetentionPeriodInDays", value);

                   _RetentionPeriodInDays = value;
                }
            }

            [PropertyAttribute("Type")]
            public string Type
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

            #region Navigation properties

            /// <summary>
            /// Auto-property outside SetValue and the _Events cache, as in
            /// LogEntrySecondarySources.
            /// </summary>
            [PropertyAttribute("Events", NavigationProperty = true)]
            public LogEntry Events { get; set; }

            /// <summary>
            /// Returns a fresh list cast from the cache on each read; null before GetEvents has
            /// filled _Events if CastCollection returns null for it.
            /// </summary>
            [PropertyAttribute("AssociatedEvents", NavigationPropertyCollection = true)]
            public List<LogEntry> AssociatedEvents
            {
                get
                {
                    return CastCollection<LogEntry>(_Events)?.ToList();
                }
            }

            private List<object> _Events;

            /// <summary>
            /// Requires a non-null ctx and a non-empty Uri, checked in that order.
            /// </summary>
            public List<LogEntry> GetEvents(SwisContext ctx)
            {
                if (ctx == null)
                    throw new ArgumentNullException("ctx");

                if (string.IsNullOrEmpty(Uri))
                    throw new ArgumentNullException("Uri");

                // Selects log entries whose LogType navigation Uri equals this type's Uri; ToList
                // executes immediately, and no match gives an empty list.
                List<LogEntry> result = (from p in ctx.Entity<LogEntry>()
                   where p.LogType.Uri == this.Uri
                   select p).ToList();

                // Overwrites any earlier cache with this call's results.
                _Events = CastCollection<object>(result);

                return result;
            }

            #endregion

            #region Read, Create, Update, Delete

            /// <summary>
            /// Entity-name literal must stay equal to the EntityAttribute value.
            /// </summary>
            public static LogEntryType Create(SwisContext db, LogEntryType entityToCreate)
            {
                return SwisEntity.Create<LogEntryType>(db, "Orion.OLM.LogEntryType", entityToCreate);
            }

            public LogEntryType Create(SwisContext db)
            {
                return SwisEntity.Create<LogEntryType>(db, "Orion.OLM.LogEntryType", this);
            }

            public static LogEntryType Read(SwisContext db, string Uri)
            {
                return SwisEntity.Read<LogEntryType>(db, Uri);
            }

            /// <summary>
            /// Looks up by this instance's Uri and returns the result without assigning to this
            /// object.
            /// </summary>
            public LogEntryType Read(SwisContext db)
            {
                return SwisEntity.Read<LogEntryType>(db, Uri);
            }

            public static void Update(SwisContext db, LogEntryType entityToUpdate, string[] propertySet = null)
            {
                SwisEntity.Update(db, entityToUpdate, propertySet);
            }

            public void Update(SwisContext db, string[] propertySet = null)
            {
                SwisEntity.Update(db, this, propertySet);
            }

            public static void Delete(SwisContext db, LogEntryType entityToDelete)
            {
                SwisEntity.Delete(db, entityToDelete);
            }

            /// <summary>
            /// Passes the whole array to BulkDelete in a single call.
            /// </summary>
            public static void BulkDelete(SwisContext db, LogEntryType[] entitiesToDelete)
            {
                SwisEntity.BulkDelete(db, entitiesToDelete);
            }

            public void Delete(SwisContext db)
            {
                SwisEntity.Delete(db, this);
            }

            #endregion
        }

        /// <summary>
        /// Log profile with a name, description and file path, keyed by LogProfileID, and linked to
        /// agents from the AgentManagement namespace.
        /// </summary>
        [EntityAttribute("Orion.OLM.LogProfile")]
        public class LogProfile : System.Entity, ISwisEntity
        {
            private string _Description;
            private string _Filepath;
            /// <summary>
            /// Nullable key, so a profile object can be built with no ID.
            /// </summary>
            private int? _LogProfileID;
            private string _Name;

            public LogProfile()
            {
                // All four properties map to columns of the OrionLog_LogProfile table, keyed by
                // the same names used in PropertyAttribute.
                propertyMapping = new Dictionary<string, string>
                    {
                        {"Description","dbo.OrionLog_LogProfile.Description"},
                        {"Filepath","dbo.OrionLog_LogProfile.Filepath"},
                        {"LogProfileID","dbo.OrionLog_LogProfile.LogProfileID"},
                        {"Name","dbo.OrionLog_LogProfile.Name"}
                    };
            }

            [PropertyAttribute("Description")]
            public string Description
            {
                get
                {
                    return _Description;
                }

                set
                {
                    SetValue("Description", value);

                   _Description = value;
                }
            }

            [PropertyAttribute("Filepath")]
            public string Filepath
            {
                get
                {
                    return _Filepath;
                }

                set
                {
                    // Filepath is stored as given; no path checks or normalisation happen in the
                    // setter.
                    SetValue("Filepath", value);

                   _Filepath = value;
                }
            }

            [PropertyAttribute("LogProfileID", Key = true)]
            public int? LogProfileID
            {
                get
                {
                    return _LogProfileID;
                }

                set
                {
                    SetValue("LogProfileID", value);

                   _LogProfileID = value;
                }
            }

            [PropertyAttribute("Name")]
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

            #region Navigation properties

            /// <summary>
            /// Auto-property typed as a single Agent; it bypasses SetValue and is separate from the
            /// _Agents cache.
            /// </summary>
            [PropertyAttribute("Agents", NavigationProperty = true)]
            public Orion.AgentManagement.Agent Agents { get; set; }

            /// <summary>
            /// Casts the cached agent list back on each read, returning a new list every time;
            /// depends on GetAgents having filled _Agents.
            /// </summary>
            [PropertyAttribute("AssociatedAgents", NavigationPropertyCollection = true)]
            public List<Orion.AgentManagement.Agent> AssociatedAgents
            {
                get
                {
                    return CastCollection<Orion.AgentManagement.Agent>(_Agents)?.ToList();
                }
            }

            private List<object> _Agents;

            /// <summary>
            /// Throws for a null ctx first, then for a null or empty Uri, before any query runs.
            /// </summary>
            public List<Orion.AgentManagement.Agent> GetAgents(SwisContext ctx)
            {
                if (ctx == null)
                    throw new ArgumentNullException("ctx");

                if (string.IsNullOrEmpty(Uri))
                    throw new ArgumentNullException("Uri");

                // An agent matches when its LogProfiles navigation Uri equals this profile's Uri;
                // ToList runs the query immediately, and a profile with no agents yields an empty
                // list.
                List<Orion.AgentManagement.Agent> result = (from p in ctx.Entity<Orion.AgentManagement.Agent>()
                   where p.LogProfiles.Uri == this.Uri
                   select p).ToList();

                // Replaces the previous _Agents cache, so AssociatedAgents shows only the last
                // query's results.
                _Agents = CastCollection<object>(result);

                return result;
            }

            #endregion

            #region Read, Create, Update, Delete

            /// <summary>
            /// Entity-name literal repeats the EntityAttribute value.
            /// </summary>
            public static LogProfile Create(SwisContext db, LogProfile entityToCreate)
            {
                return SwisEntity.Create<LogProfile>(db, "Orion.OLM.LogProfile", entityToCreate);
            }

            public LogProfile Create(SwisContext db)
            {
                return SwisEntity.Create<LogProfile>(db, "Orion.OLM.LogProfile", this);
            }

            public static LogProfile Read(SwisContext db, string Uri)
            {
                return SwisEntity.Read<LogProfile>(db, Uri);
            }

            public LogProfile Read(SwisContext db)
            {
                return SwisEntity.Read<LogProfile>(db, Uri);
            }

            /// <summary>
            /// propertySet is forwarded unchanged, null when omitted.
            /// </summary>
            public static void Update(SwisContext db, LogProfile entityToUpdate, string[] propertySet = null)
            {
                SwisEntity.Update(db, entityToUpdate, propertySet);
            }

            public void Update(SwisContext db, string[] propertySet = null)
            {
                SwisEntity.Update(db, this, propertySet);
            }

            public static void Delete(SwisContext db, LogProfile entityToDelete)
            {
                SwisEntity.Delete(db, entityToDelete);
            }

            public static void BulkDelete(SwisContext db, LogProfile[] entitiesToDelete)
            {
                SwisEntity.BulkDelete(db, entitiesToDelete);
            }

            public void Delete(SwisContext db)
            {
                SwisEntity.Delete(db, this);
            }

            #endregion
        }

        /// <summary>
        /// Assigns an agent to a log profile. Both properties carry Key = true, so an assignment is
        /// identified by the pair of IDs rather than by either one alone.
        /// </summary>
        [EntityAttribute("Orion.OLM.LogProfileAgentAssignment")]
        public class LogProfileAgentAssignment : System.Entity, ISwisEntity
        {
            /// <summary>
            /// Both IDs are non-nullable ints, so an unset field holds 0 rather than null.
            /// </summary>
            private int _AgentId;
            private int _LogProfileID;

            public LogProfileAgentAssignment()
            {
                // The AgentId property and its column share the same spelling, which differs in
                // case from the ID names in the other classes.
                propertyMapping = new Dictionary<string, string>
                    {
                        {"AgentId","dbo.OrionLog_LogProfileAgentAssignment.AgentId"},
                        {"LogProfileID","dbo.OrionLog_LogProfileAgentAssignment.LogProfileID"}
                    };
            }

            /// <summary>
            /// First half of the two-part key; LogProfileID below is the second.
            /// </summary>
            [PropertyAttribute("AgentId", Key = true)]
            public int AgentId
            {
                get
                {
                    return _AgentId;
                }

                set
                {
                    SetValue("AgentId", value);

                   _AgentId = value;
                }
            }

            [PropertyAttribute("LogProfileID", Key = true)]
            public int LogProfileID
            {
                get
                {
                    return _LogProfileID;
                }

                set
                {
                    SetValue("LogProfileID", value);

                   _LogProfileID = value;
                }
            }

            #region Read, Create, Update, Delete

            /// <summary>
            /// Entity-name literal repeats the EntityAttribute value; keep the two in step.
            /// </summary>
            public static LogProfileAgentAssignment Create(SwisContext db, LogProfileAgentAssignment entityToCreate)
            {
                return SwisEntity.Create<LogProfileAgentAssignment>(db, "Orion.OLM.LogProfileAgentAssignment", entityToCreate);
            }

            public LogProfileAgentAssignment Create(SwisContext db)
            {
                return SwisEntity.Create<LogProfileAgentAssignment>(db, "Orion.OLM.LogProfileAgentAssignment", this);
            }

            /// <summary>
            /// Static read keyed solely by the Uri argument, independent of the two ID properties.
            /// </summary>
            public static LogProfileAgentAssignment Read(SwisContext db, string Uri)
            {
                return SwisEntity.Read<LogProfileAgentAssignment>(db, Uri);
            }

            public LogProfileAgentAssignment Read(SwisContext db)
            {
                return SwisEntity.Read<LogProfileAgentAssignment>(db, Uri);
            }

            /// <summary>
            /// Forwards propertySet, null by default, untouched to SwisEntity.Update.
            /// </summary>
            public static void Update(SwisContext db, LogProfileAgentAssignment entityToUpdate, string[] propertySet = null)
            {
                SwisEntity.Update(db, entityToUpdate, propertySet);
            }

            public void Update(SwisContext db, string[] propertySet = null)
            {
                SwisEntity.Update(db, this, propertySet);
            }

            public static void Delete(SwisContext db, LogProfileAgentAssignment entityToDelete)
            {
                SwisEntity.Delete(db, entityToDelete);
            }

            /// <summary>
            /// Deletes the whole array in one BulkDelete call.
            /// </summary>
            public static void BulkDelete(SwisContext db, LogProfileAgentAssignment[] entitiesToDelete)
            {
                SwisEntity.BulkDelete(db, entitiesToDelete);
            }

            /// <summary>
            /// Instance delete that passes this assignment to SwisEntity.Delete.
            /// </summary>
            public void Delete(SwisContext db)
            {
                SwisEntity.Delete(db, this);
            }

            #endregion
        }
    }
}
