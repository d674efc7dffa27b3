/*
 * Maps one Orion.Views record onto a .NET object and forwards create, read, update, delete and
 * named server verbs for it to the static SwisEntity helpers. Where a helper takes an entity name,
 * it receives the literal "Orion.Views". The constructor fills propertyMapping, pairing each
 * property name with a dbo.Views column path. Each mapped setter hands the new value to SetValue
 * and then stores it in its private field, and in this class only those setters write the fields.
 * Instance methods act on this object's own Uri or state, while their static twins take the target
 * as an argument.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins.OLM.System;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion{
    /// <summary>
    /// The string given to EntityAttribute is the same literal that is hard-coded in the Create and
    /// Invoke calls below. Renaming it in one place and not the others would make them name
    /// different entities.
    /// </summary>
    [EntityAttribute("Orion.Views")]
    public class Views: Entity, ValteMex.InformationService.Linq.ISwisEntity {
        
        
        /// <summary>
        /// base() runs first, so the dictionary assigned here replaces any propertyMapping the
        /// Entity constructor may have set. Keys are the property names that the setters pass to
        /// SetValue, and values are dbo.Views column paths, 21 pairs in all.
        /// </summary>
        public Views() : 
                base() {
            // IsActive is the only property in this class with a PropertyAttribute that has no key
            // in this dictionary.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>() { 
                    { "Column1Width", "dbo.Views.Column1Width" }, 
                    { "Column2Width", "dbo.Views.Column2Width" }, 
                    { "Column3Width", "dbo.Views.Column3Width" }, 
                    { "Column4Width", "dbo.Views.Column4Width" }, 
                    { "Column5Width", "dbo.Views.Column5Width" }, 
                    { "Column6Width", "dbo.Views.Column6Width" }, 
                    { "Columns", "dbo.Views.Columns" }, 
                    { "Customizable", "dbo.Views.Customizable" }, 
                    { "Feature", "dbo.Views.Feature" }, 
                    { "LimitationID", "dbo.Views.LimitationID" }, 
                    { "NOCView", "dbo.Views.NOCView" }, 
                    { "NOCViewRotationInterval", "dbo.Views.NOCViewRotationInterval" }, 
                    { "System", "dbo.Views.System" }, 
                    { "ViewGroup", "dbo.Views.ViewGroup" }, 
                    { "ViewGroupName", "dbo.Views.ViewGroupName" }, 
                    { "ViewGroupPosition", "dbo.Views.ViewGroupPosition" }, 
                    { "ViewID", "dbo.Views.ViewID" }, 
                    { "ViewIcon", "dbo.Views.ViewIcon" }, 
                    { "ViewKey", "dbo.Views.ViewKey" }, 
                    { "ViewTitle", "dbo.Views.ViewTitle" }, 
                    { "ViewType", "dbo.Views.ViewType" }};
        }
        
        /// <summary>
        /// As a Nullable&lt;int&gt;, this field starts as null rather than 0, so an unset width
        /// differs from a width of zero.
        /// </summary>
        private global::System.Nullable<int> _Column1Width;
        
        [PropertyAttribute("Column1Width")]
        public global::System.Nullable<int> Column1Width {
            get {
                return this._Column1Width;
            }
            // SetValue runs before the field is written, so if it throws, the getter still returns
            // the previous value. Every mapped setter in this file keeps this order and passes the
            // same name string that it uses as its propertyMapping key.
            set {
                this.SetValue("Column1Width", value);
                this._Column1Width = value;
            }
        }
        
        private global::System.Nullable<int> _Column2Width;
        
        [PropertyAttribute("Column2Width")]
        public global::System.Nullable<int> Column2Width {
            get {
                return this._Column2Width;
            }
            set {
                this.SetValue("Column2Width", value);
                this._Column2Width = value;
            }
        }
        
        private global::System.Nullable<int> _Column3Width;
        
        [PropertyAttribute("Column3Width")]
        public global::System.Nullable<int> Column3Width {
            get {
                return this._Column3Width;
            }
            set {
                this.SetValue("Column3Width", value);
                this._Column3Width = value;
            }
        }
        
        private global::System.Nullable<int> _Column4Width;
        
        [PropertyAttribute("Column4Width")]
        public global::System.Nullable<int> Column4Width {
            get {
                return this._Column4Width;
            }
            set {
                this.SetValue("Column4Width", value);
                this._Column4Width = value;
            }
        }
        
        private global::System.Nullable<int> _Column5Width;
        
        [PropertyAttribute("Column5Width")]
        public global::System.Nullable<int> Column5Width {
            get {
                return this._Column5Width;
            }
            set {
                this.SetValue("Column5Width", value);
                this._Column5Width = value;
            }
        }
        
        private global::System.Nullable<int> _Column6Width;
        
        [PropertyAttribute("Column6Width")]
        public global::System.Nullable<int> Column6Width {
            get {
                return this._Column6Width;
            }
            set {
                this.SetValue("Column6Width", value);
                this._Column6Width = value;
            }
        }
        
        private global::System.Nullable<int> _Columns;
        
        [PropertyAttribute("Columns")]
        public global::System.Nullable<int> Columns {
            get {
                return this._Columns;
            }
            set {
                this.SetValue("Columns", value);
                this._Columns = value;
            }
        }
        
        /// <summary>
        /// Customizable is typed as string, while NOCView below is a nullable bool. SetValue
        /// receives each value in its declared type.
        /// </summary>
        private string _Customizable;
        
        [PropertyAttribute("Customizable")]
        public string Customizable {
            get {
                return this._Customizable;
            }
            set {
                this.SetValue("Customizable", value);
                this._Customizable = value;
            }
        }
        
        private string _Feature;
        
        [PropertyAttribute("Feature")]
        public string Feature {
            get {
                return this._Feature;
            }
            set {
                this.SetValue("Feature", value);
                this._Feature = value;
            }
        }
        
        /// <summary>
        /// IsActive is an auto-property, so assigning it skips SetValue, unlike every mapped
        /// property here. Its PropertyAttribute carries ReadOnly=true, and it has no
        /// propertyMapping entry.
        /// </summary>
        [PropertyAttribute("IsActive", ReadOnly=true)]
        public global::System.Nullable<bool> IsActive {
            get;
            set;
        }
        
        private global::System.Nullable<int> _LimitationID;
        
        [PropertyAttribute("LimitationID")]
        public global::System.Nullable<int> LimitationID {
            get {
                return this._LimitationID;
            }
            set {
                this.SetValue("LimitationID", value);
                this._LimitationID = value;
            }
        }
        
        private global::System.Nullable<bool> _NOCView;
        
        [PropertyAttribute("NOCView")]
        public global::System.Nullable<bool> NOCView {
            get {
                return this._NOCView;
            }
            set {
                this.SetValue("NOCView", value);
                this._NOCView = value;
            }
        }
        
        private global::System.Nullable<int> _NOCViewRotationInterval;
        
        [PropertyAttribute("NOCViewRotationInterval")]
        public global::System.Nullable<int> NOCViewRotationInterval {
            get {
                return this._NOCViewRotationInterval;
            }
            set {
                this.SetValue("NOCViewRotationInterval", value);
                this._NOCViewRotationInterval = value;
            }
        }
        
        /// <summary>
        /// This property shares its name with the System namespace. Inside this class a bare System
        /// resolves to this string property, so type references must start with global::System; for
        /// example, a bare System.Nullable would fail to compile.
        /// </summary>
        private string _System;
        
        [PropertyAttribute("System")]
        public string System {
            get {
                return this._System;
            }
            set {
                this.SetValue("System", value);
                this._System = value;
            }
        }
        
        private global::System.Nullable<int> _ViewGroup;
        
        [PropertyAttribute("ViewGroup")]
        public global::System.Nullable<int> ViewGroup {
            get {
                return this._ViewGroup;
            }
            set {
                this.SetValue("ViewGroup", value);
                this._ViewGroup = value;
            }
        }
        
        private string _ViewGroupName;
        
        [PropertyAttribute("ViewGroupName")]
        public string ViewGroupName {
            get {
                return this._ViewGroupName;
            }
            set {
                this.SetValue("ViewGroupName", value);
                this._ViewGroupName = value;
            }
        }
        
        private global::System.Nullable<int> _ViewGroupPosition;
        
        [PropertyAttribute("ViewGroupPosition")]
        public global::System.Nullable<int> ViewGroupPosition {
            get {
                return this._ViewGroupPosition;
            }
            set {
                this.SetValue("ViewGroupPosition", value);
                this._ViewGroupPosition = value;
            }
        }
        
        /// <summary>
        /// ViewID is the only property in this class whose PropertyAttribute sets Key=true.
        /// </summary>
        private global::System.Nullable<int> _ViewID;
        
        [PropertyAttribute("ViewID", Key=true)]
        public global::System.Nullable<int> ViewID {
            get {
                return this._ViewID;
            }
            set {
                this.SetValue("ViewID", value);
                this._ViewID = value;
            }
        }
        
        private string _ViewIcon;
        
        [PropertyAttribute("ViewIcon")]
        public string ViewIcon {
            get {
                return this._ViewIcon;
            }
            set {
                this.SetValue("ViewIcon", value);
                this._ViewIcon = value;
            }
        }
        
        private string _ViewKey;
        
        [PropertyAttribute("ViewKey")]
        public string ViewKey {
            get {
                return this._ViewKey;
            }
            set {
                this.SetValue("ViewKey", value);
                this._ViewKey = value;
            }
        }
        
        private string _ViewTitle;
        
        [PropertyAttribute("ViewTitle")]
        public string ViewTitle {
            get {
                return this._ViewTitle;
            }
            set {
                this.SetValue("ViewTitle", value);
                this._ViewTitle = value;
            }
        }
        
        private string _ViewType;
        
        [PropertyAttribute("ViewType")]
        public string ViewType {
            get {
                return this._ViewType;
            }
            set {
                this.SetValue("ViewType", value);
                this._ViewType = value;
            }
        }
        
        /// <summary>
        /// Calls the server verb AddResourceToView on Orion.Views and returns the result typed as
        /// T. The parameters go through positionally, exactly as given, and nothing in this method
        /// checks their count, order or types.
        /// </summary>
        public static T AddResourceToView<T>(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters) {
            return SwisEntity.Invoke<T>(db, "Orion.Views", "AddResourceToView", parameters);
        }
        
        /// <summary>
        /// Makes the same verb call but asks for object and discards the result. Use the generic
        /// overload when the return value is needed.
        /// </summary>
        public static void AddResourceToView(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters) {
            SwisEntity.Invoke<object>(db, "Orion.Views", "AddResourceToView", parameters);
        }
        
        /// <summary>
        /// AddViewToGroup, CloneView and CloneViewContents follow the same generic and void
        /// pairing, and differ only in the verb name string.
        /// </summary>
        public static T AddViewToGroup<T>(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters) {
            return SwisEntity.Invoke<T>(db, "Orion.Views", "AddViewToGroup", parameters);
        }
        
        public static void AddViewToGroup(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters) {
            SwisEntity.Invoke<object>(db, "Orion.Views", "AddViewToGroup", parameters);
        }
        
        public static T CloneView<T>(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters) {
            return SwisEntity.Invoke<T>(db, "Orion.Views", "CloneView", parameters);
        }
        
        public static void CloneView(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters) {
            SwisEntity.Invoke<object>(db, "Orion.Views", "CloneView", parameters);
        }
        
        public static T CloneViewContents<T>(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters) {
            return SwisEntity.Invoke<T>(db, "Orion.Views", "CloneViewContents", parameters);
        }
        
        public static void CloneViewContents(ValteMex.InformationService.Linq.SwisContext db, params object[] parameters) {
            SwisEntity.Invoke<object>(db, "Orion.Views", "CloneViewContents", parameters);
        }
        
        /// <summary>
        /// Sends entityToCreate to SwisEntity.Create under the Orion.Views name and returns
        /// whatever Views that helper returns.
        /// </summary>
        public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.Views Create(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.Views entityToCreate) {
            return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Views>(db, "Orion.Views", entityToCreate);
        }
        
        /// <summary>
        /// Equivalent to Views.Create(db, this), so the values assigned to this object's properties
        /// before the call are what the helper receives.
        /// </summary>
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Views Create(ValteMex.InformationService.Linq.SwisContext db) {
            return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Views>(db, "Orion.Views", this);
        }
        
        /// <summary>
        /// Looks up by the Uri string alone. Unlike Create, no entity name is passed; the type
        /// argument Views is the only other input.
        /// </summary>
        public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.Views Read(ValteMex.InformationService.Linq.SwisContext db, string Uri) {
            return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Views>(db, Uri);
        }
        
        /// <summary>
        /// Reads using this object's Uri property and returns the Views that the helper gives back.
        /// This method does not assign any field of the current object.
        /// </summary>
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Views Read(ValteMex.InformationService.Linq.SwisContext db) {
            return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Views>(db, this.Uri);
        }
        
        /// <summary>
        /// propertySet defaults to null and is passed to SwisEntity.Update unchanged. How null or a
        /// list of names limits the update is decided there.
        /// </summary>
        public static void Update(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.Views entityToUpdate, string[] propertySet=null) {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        /// <summary>
        /// Equivalent to the static Update with this as entityToUpdate, forwarding propertySet as
        /// given.
        /// </summary>
        public void Update(ValteMex.InformationService.Linq.SwisContext db, string[] propertySet=null) {
            SwisEntity.Update(db, this, propertySet);
        }
        
        /// <summary>
        /// Forwards the single entity to SwisEntity.Delete. No entity name or Uri is passed
        /// separately.
        /// </summary>
        public static void Delete(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.Views entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Array covariance lets the typed array be passed as object[]. Writing anything other than
        /// a Views into that object[] would throw ArrayTypeMismatchException.
        /// </summary>
        public static void BulkDelete(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.Views[] entitiesToDelete) {
            // Every element of the array goes to SwisEntity.BulkDelete in one call, not one Delete
            // call per element.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        /// <summary>
        /// Equivalent to Views.Delete(db, this).
        /// </summary>
        public void Delete(ValteMex.InformationService.Linq.SwisContext db) {
            SwisEntity.Delete(db, this);
        }
    }
}
