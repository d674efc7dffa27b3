/*
 * Maps one Orion.ViewsByDeviceType record, which holds a DeviceType and ObjectType string pair
 * together with a ViewID, and routes create, read, update and delete calls through SwisEntity.
 * Each setter hands its value to SetValue and then writes its field. propertyMapping pairs the
 * three property names with dbo.ViewsByDeviceType column paths.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins.OLM.System;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion{
    [EntityAttribute("Orion.ViewsByDeviceType")]
    public class ViewsByDeviceType: Entity, ValteMex.InformationService.Linq.ISwisEntity {
        
        
        /// <summary>
        /// Runs after base(), so these three entries replace any mapping the Entity constructor
        /// set. Each key matches the name string its setter passes to SetValue.
        /// </summary>
        public ViewsByDeviceType() : 
                base() {
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>() { 
                    { "DeviceType", "dbo.ViewsByDeviceType.DeviceType" }, 
                    { "ObjectType", "dbo.ViewsByDeviceType.ObjectType" }, 
                    { "ViewID", "dbo.ViewsByDeviceType.ViewID" }};
        }
        
        /// <summary>
        /// This setter, like the two below, calls SetValue first, so if SetValue throws, the stored
        /// field keeps its old value.
        /// </summary>
        private string _DeviceType;
        
        [PropertyAttribute("DeviceType")]
        public string DeviceType {
            get {
                return this._DeviceType;
            }
            set {
                this.SetValue("DeviceType", value);
                this._DeviceType = value;
            }
        }
        
        private string _ObjectType;
        
        [PropertyAttribute("ObjectType")]
        public string ObjectType {
            get {
                return this._ObjectType;
            }
            set {
                this.SetValue("ObjectType", value);
                this._ObjectType = value;
            }
        }
        
        /// <summary>
        /// Unlike Views.ViewID, this property carries no Key=true flag, and no property in this
        /// class has one.
        /// </summary>
        private global::System.Nullable<int> _ViewID;
        
        [PropertyAttribute("ViewID")]
        public global::System.Nullable<int> ViewID {
            get {
                return this._ViewID;
            }
            set {
                this.SetValue("ViewID", value);
                this._ViewID = value;
            }
        }
        
        /// <summary>
        /// The entity name literal here must stay in step with the EntityAttribute string on this
        /// class.
        /// </summary>
        public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.ViewsByDeviceType Create(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.ViewsByDeviceType entityToCreate) {
            return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.ViewsByDeviceType>(db, "Orion.ViewsByDeviceType", entityToCreate);
        }
        
        /// <summary>
        /// Equivalent to the static Create with this as entityToCreate.
        /// </summary>
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.ViewsByDeviceType Create(ValteMex.InformationService.Linq.SwisContext db) {
            return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.ViewsByDeviceType>(db, "Orion.ViewsByDeviceType", this);
        }
        
        /// <summary>
        /// Looks up by the Uri string only and types the result as ViewsByDeviceType.
        /// </summary>
        public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.ViewsByDeviceType Read(ValteMex.InformationService.Linq.SwisContext db, string Uri) {
            return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.ViewsByDeviceType>(db, Uri);
        }
        
        /// <summary>
        /// Uses this object's Uri, and this method does not change the current object.
        /// </summary>
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.ViewsByDeviceType Read(ValteMex.InformationService.Linq.SwisContext db) {
            return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.ViewsByDeviceType>(db, this.Uri);
        }
        
        /// <summary>
        /// propertySet defaults to null and is forwarded unchanged.
        /// </summary>
        public static void Update(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.ViewsByDeviceType entityToUpdate, string[] propertySet=null) {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        public void Update(ValteMex.InformationService.Linq.SwisContext db, string[] propertySet=null) {
            SwisEntity.Update(db, this, propertySet);
        }
        
        public static void Delete(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.ViewsByDeviceType entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Deletes the whole array through a single SwisEntity.BulkDelete call.
        /// </summary>
        public static void BulkDelete(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.ViewsByDeviceType[] entitiesToDelete) {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        /// <summary>
        /// Equivalent to the static Delete with this as the target.
        /// </summary>
        public void Delete(ValteMex.InformationService.Linq.SwisContext db) {
            SwisEntity.Delete(db, this);
        }
    }
}
