namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Linq.Expressions;
    using global::System.Text;
    
    
    /// <summary>
    /// Stored map file entity. Besides CRUD it exposes the service's file verbs as static methods.
    /// </summary>
    [EntityAttribute("Orion.MapStudioFiles")]
    public class MapStudioFiles : System.Entity, ISwisEntity {
        
        private string _ComputerName;
        
        private byte[] _FileData;
        
        private global::System.Nullable<global::System.Guid> _FileId;
        
        private string _FileName;
        
        private global::System.Nullable<int> _FileType;
        
        private global::System.Nullable<bool> _IsDeleted;
        
        private global::System.Nullable<global::System.DateTime> _LockDate;
        
        private string _LockUser;
        
        private string _Owner;
        
        private global::System.Nullable<global::System.DateTime> _Timestamp;
        
        private string _UpdateUser;
        
        private global::System.Collections.Generic.List<object> _WirelessHeatMap;
        
        public MapStudioFiles() {
            // The keys must match the strings given to PropertyAttribute and SetValue for each
            // property.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>();
            this.propertyMapping.Add("ComputerName", "dbo.MapStudioFiles.ComputerName");
            this.propertyMapping.Add("FileData", "dbo.MapStudioFiles.FileData");
            this.propertyMapping.Add("FileId", "dbo.MapStudioFiles.FileId");
            this.propertyMapping.Add("FileName", "dbo.MapStudioFiles.FileName");
            this.propertyMapping.Add("FileType", "dbo.MapStudioFiles.FileType");
            this.propertyMapping.Add("IsDeleted", "dbo.MapStudioFiles.IsDeleted");
            this.propertyMapping.Add("LockDate", "dbo.MapStudioFiles.LockDate");
            this.propertyMapping.Add("LockUser", "dbo.MapStudioFiles.LockUser");
            this.propertyMapping.Add("Owner", "dbo.MapStudioFiles.Owner");
            this.propertyMapping.Add("Timestamp", "dbo.MapStudioFiles.Timestamp");
            this.propertyMapping.Add("UpdateUser", "dbo.MapStudioFiles.UpdateUser");
        }
        
        [PropertyAttribute("ComputerName")]
        public string ComputerName {
            get {
                return this._ComputerName;
            }
            set {
                this.SetValue("ComputerName", value);
                this._ComputerName = value;
            }
        }
        
        /// <summary>
        /// SetValue and the field both receive this same array reference, so later changes to the
        /// array's contents do not call SetValue.
        /// </summary>
        [PropertyAttribute("FileData")]
        public byte[] FileData {
            get {
                return this._FileData;
            }
            set {
                this.SetValue("FileData", value);
                this._FileData = value;
            }
        }
        
        /// <summary>
        /// FileId is a Guid key, and Map.MapStudioFileID has the same Guid type.
        /// </summary>
        [PropertyAttribute("FileId", Key=true)]
        public global::System.Nullable<global::System.Guid> FileId {
            get {
                return this._FileId;
            }
            set {
                this.SetValue("FileId", value);
                this._FileId = value;
            }
        }
        
        [PropertyAttribute("FileName")]
        public string FileName {
            get {
                return this._FileName;
            }
            set {
                this.SetValue("FileName", value);
                this._FileName = value;
            }
        }
        
        [PropertyAttribute("FileType")]
        public global::System.Nullable<int> FileType {
            get {
                return this._FileType;
            }
            set {
                this.SetValue("FileType", value);
                this._FileType = value;
            }
        }
        
        [PropertyAttribute("IsDeleted")]
        public global::System.Nullable<bool> IsDeleted {
            get {
                return this._IsDeleted;
            }
            set {
                this.SetValue("IsDeleted", value);
                this._IsDeleted = value;
            }
        }
        
        [PropertyAttribute("LockDate")]
        public global::System.Nullable<global::System.DateTime> LockDate {
            get {
                return this._LockDate;
            }
            set {
                this.SetValue("LockDate", value);
                this._LockDate = value;
            }
        }
        
        [PropertyAttribute("LockUser")]
        public string LockUser {
            get {
                return this._LockUser;
            }
            set {
                this.SetValue("LockUser", value);
                this._LockUser = value;
            }
        }
        
        [PropertyAttribute("Owner")]
        public string Owner {
            get {
                return this._Owner;
            }
            set {
                this.SetValue("Owner", value);
                this._Owner = value;
            }
        }
        
        [PropertyAttribute("Timestamp")]
        public global::System.Nullable<global::System.DateTime> Timestamp {
            get {
                return this._Timestamp;
            }
            set {
                this.SetValue("Timestamp", value);
                this._Timestamp = value;
            }
        }
        
        [PropertyAttribute("UpdateUser")]
        public string UpdateUser {
            get {
                return this._UpdateUser;
            }
            set {
                this.SetValue("UpdateUser", value);
                this._UpdateUser = value;
            }
        }
        
        /// <summary>
        /// Untracked link to the map that uses this file.
        /// </summary>
        [PropertyAttribute("WirelessHeatMap", NavigationProperty=true)]
        public Map WirelessHeatMap {
            get;
            set;
        }
        
        /// <summary>
        /// Null until GetWirelessHeatMap runs; otherwise returns a copy of the cached maps.
        /// </summary>
        [PropertyAttribute("AssociatedWirelessHeatMap", NavigationPropertyCollection=true)]
        public global::System.Collections.Generic.List<Map> AssociatedWirelessHeatMap {
            get {
                global::System.Collections.Generic.List<Map> results = this.CastCollection<Map>(this._WirelessHeatMap);
                if ((results != null)) {
                    return results.ToList();
                }
                return null;
            }
        }
        
        /// <summary>
        /// A standard navigation retrieval method which returns the target of the
        /// MapStudioFile navigation property.
        /// </summary>
        public global::System.Collections.Generic.List<Map> GetWirelessHeatMap(SwisContext ctx) {
            if ((ctx == null)) {
                throw new global::System.ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(Uri)) {
                throw new global::System.ArgumentNullException("Uri");
            }
            // Matches maps whose MapStudioFile link points at this file's Uri.
            global::System.Collections.Generic.List<Map> results = ctx.Entity<Map>().Where(p=>(p.MapStudioFile.Uri == Uri)).ToList();
            // Replaces the cache behind AssociatedWirelessHeatMap.
            this._WirelessHeatMap = this.CastCollection<object>(results);
            return results;
        }
        
        /// <summary>
        /// This method is a convenience method to allow you to directly invoke a Information Service Verb.
        /// </summary>
        public static T DeleteFile<T>(SwisContext db, params object[] parameters) {
            // Invokes the DeleteFile verb with the parameters in the given order and casts the
            // result to T. Nothing is checked before the call.
            return SwisEntity.Invoke<T>(db, "Orion.MapStudioFiles", "DeleteFile", parameters);
        }

        /// <summary>
        /// This method is a convenience method to allow you to directly invoke a Information Service Verb.
        /// </summary>
        public static void DeleteFile(SwisContext db, params object[] parameters) {
            // Same verb with the result discarded. With no arguments, parameters is an empty
            // array.
            SwisEntity.Invoke<object>(db, "Orion.MapStudioFiles", "DeleteFile", parameters);
        }
        
        /// <summary>
        /// This method is a convenience method to allow you to directly invoke a Information Service Verb.
        /// </summary>
        public static T GetMapStyle<T>(SwisContext db, params object[] parameters) {
            // Invokes the GetMapStyle verb and returns its result as T.
            return SwisEntity.Invoke<T>(db, "Orion.MapStudioFiles", "GetMapStyle", parameters);
        }

        /// <summary>
        /// This method is a convenience method to allow you to directly invoke a Information Service Verb.
        /// </summary>
        public static void GetMapStyle(SwisContext db, params object[] parameters) {
            // Invokes GetMapStyle and ignores the result.
            SwisEntity.Invoke<object>(db, "Orion.MapStudioFiles", "GetMapStyle", parameters);
        }
        
        /// <summary>
        /// This method is a convenience method to allow you to directly invoke a Information Service Verb.
        /// </summary>
        public static T InsertFile<T>(SwisContext db, params object[] parameters) {
            // Invokes the InsertFile verb, which is separate from the generic Create below.
            return SwisEntity.Invoke<T>(db, "Orion.MapStudioFiles", "InsertFile", parameters);
        }

        /// <summary>
        /// This method is a convenience method to allow you to directly invoke a Information Service Verb.
        /// </summary>
        public static void InsertFile(SwisContext db, params object[] parameters) {
            // Invokes InsertFile and discards the result.
            SwisEntity.Invoke<object>(db, "Orion.MapStudioFiles", "InsertFile", parameters);
        }
        
        /// <summary>
        /// This method is a convenience method to allow you to directly invoke a Information Service Verb.
        /// </summary>
        public static T LockFile<T>(SwisContext db, params object[] parameters) {
            // Invokes the LockFile verb and returns its result as T.
            return SwisEntity.Invoke<T>(db, "Orion.MapStudioFiles", "LockFile", parameters);
        }

        /// <summary>
        /// This method is a convenience method to allow you to directly invoke a Information Service Verb.
        /// </summary>
        public static void LockFile(SwisContext db, params object[] parameters) {
            // Invokes LockFile and ignores the result.
            SwisEntity.Invoke<object>(db, "Orion.MapStudioFiles", "LockFile", parameters);
        }
        
        /// <summary>
        /// This method is a convenience method to allow you to directly invoke a Information Service Verb.
        /// </summary>
        public static T LockFileTable<T>(SwisContext db, params object[] parameters) {
            // Invokes the LockFileTable verb and returns its result as T.
            return SwisEntity.Invoke<T>(db, "Orion.MapStudioFiles", "LockFileTable", parameters);
        }

        /// <summary>
        /// This method is a convenience method to allow you to directly invoke a Information Service Verb.
        /// </summary>
        public static void LockFileTable(SwisContext db, params object[] parameters) {
            // Invokes LockFileTable and discards the result.
            SwisEntity.Invoke<object>(db, "Orion.MapStudioFiles", "LockFileTable", parameters);
        }
        
        /// <summary>
        /// This method is a convenience method to allow you to directly invoke a Information Service Verb.
        /// </summary>
        public static T UnlockAllFiles<T>(SwisContext db, params object[] parameters) {
            // Invokes the UnlockAllFiles verb and returns its result as T.
            return SwisEntity.Invoke<T>(db, "Orion.MapStudioFiles", "UnlockAllFiles", parameters);
        }

        /// <summary>
        /// This method is a convenience method to allow you to directly invoke a Information Service Verb.
        /// </summary>
        public static void UnlockAllFiles(SwisContext db, params object[] parameters) {
            // Invokes UnlockAllFiles and ignores the result.
            SwisEntity.Invoke<object>(db, "Orion.MapStudioFiles", "UnlockAllFiles", parameters);
        }
        
        /// <summary>
        /// This method is a convenience method to allow you to directly invoke a Information Service Verb.
        /// </summary>
        public static T UpdateFile<T>(SwisContext db, params object[] parameters) {
            // Invokes the UpdateFile verb, which is separate from Update, the generic property
            // update.
            return SwisEntity.Invoke<T>(db, "Orion.MapStudioFiles", "UpdateFile", parameters);
        }

        /// <summary>
        /// This method is a convenience method to allow you to directly invoke a Information Service Verb.
        /// </summary>
        public static void UpdateFile(SwisContext db, params object[] parameters) {
            // Invokes UpdateFile and discards the result.
            SwisEntity.Invoke<object>(db, "Orion.MapStudioFiles", "UpdateFile", parameters);
        }
        
        /// <summary>
        /// This method creates a new instance of MapStudioFiles on the server.
        /// </summary>
        public static MapStudioFiles Create(SwisContext db, MapStudioFiles entityToCreate) {
            return SwisEntity.Create<MapStudioFiles>(db, "Orion.MapStudioFiles", entityToCreate);
        }

        /// <summary>
        /// This method creates a new instance of MapStudioFiles on the server with the property values
        /// specified on the current object instance.
        /// The resulting Uri of the SWIS entity will be stored in this object's Uri property in memory.
        /// </summary>
        public MapStudioFiles Create(SwisContext db) {
            return SwisEntity.Create<MapStudioFiles>(db, "Orion.MapStudioFiles", this);
        }
        
        /// <summary>
        /// This method fetches an instance of the MapStudioFiles entity from the server.
        /// </summary>
        public static MapStudioFiles Read(SwisContext db, string Uri) {
            return SwisEntity.Read<MapStudioFiles>(db, Uri);
        }
        
        /// <summary>
        /// This method fetches the complete state of the given entity from the server and updates the instance of this class with all returned property values.
        /// </summary>
        public MapStudioFiles Read(SwisContext db) {
            return SwisEntity.Read<MapStudioFiles>(db, Uri);
        }
        
        /// <summary>
        /// This method updates the state of an existing MapStudioFiles instance with the provided property values.
        /// </summary>
        public static void Update(SwisContext db, MapStudioFiles entityToUpdate, string[] propertySet=null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// This method updates the state of the server-side entity with the current property values specified as part of this entity instance.
        /// </summary>
        public void Update(SwisContext db, string[] propertySet=null) {
            SwisEntity.Update(db, this, propertySet);
        }
        
        /// <summary>
        /// This method deletes the entity represented by this instance from the server.
        /// </summary>
        public static void Delete(SwisContext db, MapStudioFiles entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Passes the whole array as object[] to one BulkDelete call.
        /// </summary>
        public static void BulkDelete(SwisContext db, MapStudioFiles[] entitiesToDelete) {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        /// <summary>
        /// This method deletes the entity represented by this instance from the server.
        /// </summary>
        public void Delete(SwisContext db) {
            SwisEntity.Delete(db, this);
        }
    }
}
