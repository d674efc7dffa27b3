/*
 * Holds one Orion.NodeSettings row, made of a NodeID, a NodeSettingID key and a
 * SettingName/SettingValue pair, and forwards create, read, update and delete calls for it through
 * a SwisContext. The constructor fills propertyMapping, which links each property name to its
 * dbo.NodeSettings column. Each setter reports the new value through SetValue and then stores it
 * in the private field that the getter returns. The instance CRUD methods hand this object, or its
 * inherited Uri for Read, to the matching static or inherited member.
 */
using System;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins.OLM.System;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    
    [EntityAttribute("Orion.NodeSettings")]
    public class NodeSettings : Entity, ISwisEntity
    {
        /// <summary>
        /// The backing fields are nullable, so a value that was never set, or that came back null,
        /// stays distinct from 0 or an empty string.
        /// </summary>
        private int? _NodeID;
        private int? _NodeSettingID;
        private string _SettingName;
        private string _SettingValue;
        
        public NodeSettings()
        {
            // Each key here must match the name passed to SetValue and PropertyAttribute below.
            // The dictionary is built per instance, so each entity owns its own map.
            propertyMapping = new Dictionary<string, string>() {
                    {"NodeID", "dbo.NodeSettings.NodeID"},
                    {"NodeSettingID", "dbo.NodeSettings.NodeSettingID"},
                    {"SettingName", "dbo.NodeSettings.SettingName"},
                    {"SettingValue", "dbo.NodeSettings.SettingValue"}
            };
        }
        
        [PropertyAttribute("NodeID")]
        public int? NodeID
        {
            get
            {
                return _NodeID;
            }
            set
            {
                // SetValue runs before the field is assigned, so if it throws, the getter still
                // returns the previous NodeID.
                SetValue("NodeID", value);
                _NodeID = value;
            }
        }
        
        /// <summary>
        /// NodeSettingID is the only property marked Key=true here; NodeID is an ordinary mapped
        /// column.
        /// </summary>
        [PropertyAttribute("NodeSettingID", Key=true)]
        public int? NodeSettingID
        {
            get
            {
                return _NodeSettingID;
            }
            set
            {
                SetValue("NodeSettingID", value);
                _NodeSettingID = value;
            }
        }
        
        [PropertyAttribute("SettingName")]
        public string SettingName
        {
            get
            {
                return _SettingName;
            }
            set
            {
                SetValue("SettingName", value);
                _SettingName = value;
            }
        }
        
        [PropertyAttribute("SettingValue")]
        public string SettingValue
        {
            get
            {
                return _SettingValue;
            }
            set
            {
                SetValue("SettingValue", value);
                _SettingValue = value;
            }
        }

        public static NodeSettings Create(SwisContext db, NodeSettings entityToCreate)
        {
            // Passes the entity type name explicitly, together with the entity, to the inherited
            // Create overload that takes a type name.
            return Create(db, "Orion.NodeSettings", entityToCreate);
        }
        
        public NodeSettings Create(SwisContext db)
        {
            return Create(db, "Orion.NodeSettings", this);
        }
        
        public static NodeSettings Read(SwisContext db, string Uri)
        {
            return Read<NodeSettings>(db, Uri);
        }
        
        public NodeSettings Read(SwisContext db)
        {
            // Reads by this instance's current Uri; the method itself copies nothing from the
            // result into this object.
            return Read<NodeSettings>(db, Uri);
        }
        
        public static void Update(SwisContext db, NodeSettings entityToUpdate, string[] propertySet = null)
        {
            Update(db, entityToUpdate, propertySet);
        }
        
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Passes this object as the entity; a null propertySet is forwarded unchanged.
            Update(db, this, propertySet);
        }
        
        public static void Delete(SwisContext db, NodeSettings entityToDelete)
        {
            Delete(db, entityToDelete);
        }
        
        public static void BulkDelete(SwisContext db, NodeSettings[] entitiesToDelete)
        {
            BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(SwisContext db)
        {
            Delete(db, this);
        }
    }
}
