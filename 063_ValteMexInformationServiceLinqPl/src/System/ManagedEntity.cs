/*
 * Maps the "System.ManagedEntity" entity type onto a C# class. Each property keeps a private
 * backing field and reports every assignment through the inherited SetValue, using the same name
 * as its PropertyAttribute. Create and Read come in static and instance forms that pass this class
 * as the type argument to the inherited generic Create<T> and Read<T>; Create also passes the
 * literal entity type name. The instance forms of Update and Delete hand this to the matching
 * static overload of the same class. Besides its fields, the class only sets the property map in
 * its constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.System
{
    /// <summary>
    /// The string in EntityAttribute is the same literal that both Create overloads pass below, so
    /// renaming the entity type means changing all three places together.
    /// </summary>
    [EntityAttribute("System.ManagedEntity")]
    public class ManagedEntity : Entity, ISwisEntity
    {
		/// <summary>
		/// The two ancestor arrays are stored by reference, since arrays are reference types, so
		/// changing an element of the caller's array later changes what the property returns
		/// without another SetValue call.
		/// </summary>
		private string[] _AncestorDetailsUrls;
		private string[] _AncestorDisplayNames;
		private string _DetailsUrl;
		private string _Image;
		/// <summary>
		/// Like the other value-typed fields, this is nullable: a new instance starts at null, and
		/// null can be assigned and is passed to SetValue like any other value.
		/// </summary>
		private int? _Status;
		private string _StatusDescription;
		private string _StatusIconHint;
		private string _StatusLED;
		/// <summary>
		/// UnManageFrom and UnManageUntil are stored independently; nothing in this class checks
		/// that the first is earlier than the second.
		/// </summary>
		private DateTime? _UnManageFrom;
		private DateTime? _UnManageUntil;
		private bool? _UnManaged;

        public ManagedEntity()
        {
            // Assigns an empty map, so none of this class's properties has an entry. Because the
            // Entity constructor runs before this body, this replaces whatever that constructor
            // left in propertyMapping.
            propertyMapping = new Dictionary<String, String>();
        }

        #region Properties
        [PropertyAttribute("AncestorDetailsUrls")]
        public String[] AncestorDetailsUrls {
            get { return _AncestorDetailsUrls; }
            // SetValue runs before the field is written, so if SetValue throws, the property still
            // returns the previous array.
            set { SetValue("AncestorDetailsUrls", value); _AncestorDetailsUrls = value; }
        }

        [PropertyAttribute("AncestorDisplayNames")]
        public String[] AncestorDisplayNames {
            get { return _AncestorDisplayNames; }
            set { SetValue("AncestorDisplayNames", value); _AncestorDisplayNames = value; }
        }

        [PropertyAttribute("DetailsUrl")]
        public String DetailsUrl {
            get { return _DetailsUrl; }
            set { SetValue("DetailsUrl", value); _DetailsUrl = value; }
        }

        [PropertyAttribute("Image")]
        public String Image {
            get { return _Image; }
            set { SetValue("Image", value); _Image = value; }
        }

        [PropertyAttribute("Status")]
        public Int32? Status {
            get { return _Status; }
            // Any int or null is accepted; no range is checked here.
            set { SetValue("Status", value); _Status = value; }
        }

        [PropertyAttribute("StatusDescription")]
        public String StatusDescription {
            get { return _StatusDescription; }
            set { SetValue("StatusDescription", value); _StatusDescription = value; }
        }

        [PropertyAttribute("StatusIconHint")]
        public String StatusIconHint {
            get { return _StatusIconHint; }
            set { SetValue("StatusIconHint", value); _StatusIconHint = value; }
        }

        [PropertyAttribute("StatusLED")]
        public String StatusLED {
            get { return _StatusLED; }
            set { SetValue("StatusLED", value); _StatusLED = value; }
        }

        [PropertyAttribute("UnManageFrom")]
        public DateTime? UnManageFrom {
            get { return _UnManageFrom; }
            set { SetValue("UnManageFrom", value); _UnManageFrom = value; }
        }

        [PropertyAttribute("UnManageUntil")]
        public DateTime? UnManageUntil {
            get { return _UnManageUntil; }
            set { SetValue("UnManageUntil", value); _UnManageUntil = value; }
        }

        [PropertyAttribute("UnManaged")]
        public Boolean? UnManaged {
            get { return _UnManaged; }
            set { SetValue("UnManaged", value); _UnManaged = value; }
        }
        #endregion

        #region Static CRUD operations
        public static ManagedEntity Create(SwisContext db, ManagedEntity entityToCreate)
        {
            // Passes the literal type name together with the caller's object and returns whatever
            // the inherited Create<ManagedEntity> returns.
            return Create<ManagedEntity>(db, "System.ManagedEntity", entityToCreate);
        }
        #endregion

        #region Non-Static CRUD operations
        public ManagedEntity Create(SwisContext db)
        {
            // Same call as the static form, with this as the entity to create.
            return Create<ManagedEntity>(db, "System.ManagedEntity", this);
        }
        #endregion

        #region Static CRUD operations
        public static ManagedEntity Read(SwisContext db, string Uri)
        {
            // The parameter named Uri hides the inherited Uri member in this method, so the lookup
            // uses the caller's string.
            return Read<ManagedEntity>(db, Uri);
        }
        #endregion

        #region Non-Static CRUD operations
        public ManagedEntity Read(SwisContext db)
        {
            // Looks up by the Uri this instance already holds and returns the result of
            // Read<ManagedEntity>; this method assigns none of this instance's own fields.
            return Read<ManagedEntity>(db, Uri);
        }
        #endregion

        #region Static CRUD operations
        public static void Update(SwisContext db, ManagedEntity entityToUpdate, string[] propertySet = null)
        {
            Update(db, entityToUpdate, propertySet);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Overload resolution picks the static Update of this class, with this as the entity;
            // a null propertySet is passed on unchanged.
            Update(db, this, propertySet);
        }
        #endregion

        #region Static CRUD operations
        public static void Delete(SwisContext db, ManagedEntity entityToDelete)
        {
            Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, ManagedEntity[] entitiesToDelete)
        {
            BulkDelete(db, entitiesToDelete);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Delete(SwisContext db)
        {
            // Resolves to the static Delete of this class, passing this.
            Delete(db, this);
        }
        #endregion
    }
}
