using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    using ValteMex.InformationService.Linq.Plugins.OLM.System;

    /// SWQL Example 
    ///
    /// SELECT Uri, AccountID, NodeID, NodeNoteID, Note, TimeStamp FROM Orion.NodeNotes WHERE Uri=@uri
    /// 
    [EntityAttribute("Orion.NodeNotes")]
    public class NodeNotes: Entity, ISwisEntity
    {

        /// <summary>
        /// AccountID is a free string that this class does not validate.
        /// </summary>
        private string _AccountID;
        private Int32? _NodeID;
        /// <summary>
        /// NodeNoteID is Int64, wider than NodeID. Code that copies it into an int can overflow.
        /// </summary>
        private Int64? _NodeNoteID;
        private string _Note;
        private DateTime? _TimeStamp;
        
        /// <summary>
        /// Each property maps to a dbo.NodeNotes column. Keep each key equal to its attribute name.
        /// </summary>
        public NodeNotes()
        {
            propertyMapping = new Dictionary<string, string>() {{"AccountID","dbo.NodeNotes.AccountID"},{"NodeID","dbo.NodeNotes.NodeID"},{"NodeNoteID","dbo.NodeNotes.NodeNoteID"},{"Note","dbo.NodeNotes.Note"},{"TimeStamp","dbo.NodeNotes.TimeStamp"}};
        }

        

        /// <summary>
        /// Gets or sets the primitive property AccountID
        /// </summary>
        [PropertyAttribute("AccountID")]
        public string AccountID 
        { 
            // The getter returns only the cached field.
            get 
            {   
                return _AccountID;
            }
            set 
            {
                // SetValue receives the attribute name before the field is written.
                SetValue("AccountID", value);
                _AccountID = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property NodeID with the Key attribute set
        /// </summary>
        [PropertyAttribute("NodeID", Key=true)]
        public Int32? NodeID 
        { 
            // NodeID and NodeNoteID are both flagged as Key, so together they form a composite
            // key. Both must be set to name one note.
            get 
            {   
                return _NodeID;
            }
            set 
            {
                SetValue("NodeID", value);
                _NodeID = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property NodeNoteID with the Key attribute set
        /// </summary>
        [PropertyAttribute("NodeNoteID", Key=true)]
        public Int64? NodeNoteID 
        { 
            get 
            {   
                return _NodeNoteID;
            }
            set 
            {
                // NodeNoteID is the second part of the composite key. Changing it points the
                // object at a different note.
                SetValue("NodeNoteID", value);
                _NodeNoteID = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property Note
        /// </summary>
        [PropertyAttribute("Note")]
        public string Note 
        { 
            get 
            {   
                return _Note;
            }
            set 
            {
                SetValue("Note", value);
                _Note = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property TimeStamp
        /// </summary>
        [PropertyAttribute("TimeStamp")]
        public DateTime? TimeStamp 
        { 
            // TimeStamp is nullable. No value is filled in here when it is left unset.
            get 
            {   
                return _TimeStamp;
            }
            set 
            {
                SetValue("TimeStamp", value);
                _TimeStamp = value;
            }
        }

        /// <summary>
        /// Create an instance of type NodeNotes
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToCreate">Entity to be created</param>
        /// <returns>The new instance of type NodeNotes</returns>
        public static NodeNotes Create(SwisContext db, NodeNotes entityToCreate)
        {
            // The entity name string must equal the EntityAttribute value.
            return SwisEntity.Create<NodeNotes>(db, "Orion.NodeNotes", entityToCreate); 
        }

        /// <summary>
        /// Create this instance of type NodeNotes
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <returns>The new instance of type NodeNotes</returns>
        public NodeNotes Create(SwisContext db) {
            // The instance overload sends this object, including both key parts, as the entity to
            // create.
            return SwisEntity.Create<NodeNotes>(db, "Orion.NodeNotes", this);
        }

        /// <summary>
        /// Read an instance of type NodeNotes
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="Uri">URI of the entity to be retrieved</param>
        /// <returns>The instance of entity type NodeNotes</returns>
        public static NodeNotes Read(SwisContext db, string Uri)
        {
            // Reading is by URI, not by the composite key.
            return SwisEntity.Read<NodeNotes>(db, Uri); 
        }
    
        /// <summary>
        /// Read this instance of type NodeNotes
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <returns>The instance of entity type NodeNotes</returns>
        public  NodeNotes Read(SwisContext db) {
            // This relies on this.Uri being set.
            return SwisEntity.Read<NodeNotes>(db, this.Uri); 
        }

        /// <summary>
        /// Update an instance of type NodeNotes
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToUpdate">Entity to be updated</param>
        /// <param name="propertySet">Optional properties to set to null</param>
        public static void Update(SwisContext db, NodeNotes entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet means no property is set to null.
            SwisEntity.Update(db, (Entity)entityToUpdate, propertySet);
        }

        /// <summary>
        /// Update this instance of type NodeNotes
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="propertySet">Optional properties to set to null</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Delete an instance of type NodeNotes
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToDelete">Entity to be deleted</param>
        public static void Delete(SwisContext db, NodeNotes entityToDelete)
        {
            // The entity is passed on without a null check.
            SwisEntity.Delete(db, (Entity)entityToDelete);
        }

        /// <summary>
        /// Bulk Delete an instance of type NodeNotes
        ///NOTE: PLUGIN USAGE NOT SUPPORTED, if you need this functionality, use [ISwisConnection.BulkDelete(uris)]
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entitiesToDelete">Entities to be deleted</param>
        public static void BulkDelete(SwisContext db, NodeNotes[] entitiesToDelete)
        {
            // The array is passed through unchanged.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// Delete this instance of type NodeNotes
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        public void Delete(SwisContext db)
        {
            // Local fields remain after deletion.
            SwisEntity.Delete(db, this);
        }
    }
}
