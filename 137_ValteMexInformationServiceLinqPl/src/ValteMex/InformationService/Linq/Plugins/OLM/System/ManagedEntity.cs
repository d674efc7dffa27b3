using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.System
{
    /// <summary>
    /// SwisEntityMapper<ManagedEntity> Map
    /// </summary>
    [EntityAttribute("System.ManagedEntity")]
    public class ManagedEntity : Entity
    {
        /// <summary>
        /// SwisEntityMapper<ManagedEntity> Map.ctor
        /// </summary>
        public ManagedEntity() 
        {
            // Empty mapping that replaces Entity's. ComputerSystem sets its own mapping after this
            // constructor runs.
            propertyMapping = new Dictionary<string, string> {
            };
        }

        #region properies
        /// <summary>
        /// The setter keeps the caller's array reference, not a copy. Later edits to that array
        /// change this property without calling SetValue.
        /// </summary>
        private string[] _AncestorDetailsUrls;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ManagedEntity.AncestorDetailsUrls Field AncestorDetailsUrls
        /// </summary>
        [PropertyAttribute("AncestorDetailsUrls")]
        public string[] AncestorDetailsUrls
        {
            get
            {
                return _AncestorDetailsUrls;
            }

            set
            {
                SetValue("AncestorDetailsUrls", value);
                _AncestorDetailsUrls = value;
            }
        }

        /// <summary>
        /// Same as above: the array is stored by reference, so in-place edits bypass SetValue.
        /// </summary>
        private string[] _AncestorDisplayNames;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ManagedEntity.AncestorDisplayNames Field AncestorDisplayNames
        /// </summary>
        [PropertyAttribute("AncestorDisplayNames")]
        public string[] AncestorDisplayNames
        {
            get
            {
                return _AncestorDisplayNames;
            }

            set
            {
                SetValue("AncestorDisplayNames", value);
                _AncestorDisplayNames = value;
            }
        }

        private string _DetailsUrl;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ManagedEntity.DetailsUrl Field DetailsUrl
        /// </summary>
        [PropertyAttribute("DetailsUrl")]
        public string DetailsUrl
        {
            get
            {
                return _DetailsUrl;
            }

            set
            {
                SetValue("DetailsUrl", value);
                _DetailsUrl = value;
            }
        }

        private string _Image;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ManagedEntity.Image Field Image
        /// </summary>
        [PropertyAttribute("Image")]
        public string Image
        {
            get
            {
                return _Image;
            }

            set
            {
                SetValue("Image", value);
                _Image = value;
            }
        }

        /// <summary>
        /// Status is int? here. ActiveQuery declares Status as a string, so code that handles both
        /// types must treat them separately.
        /// </summary>
        private int? _Status;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ManagedEntity.Status Field Status
        /// </summary>
        [PropertyAttribute("Status")]
        public int? Status
        {
            get
            {
                return _Status;
            }

            set
            {
                SetValue("Status", value);
                _Status = value;
            }
        }

        private string _StatusDescription;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ManagedEntity.StatusDescription Field StatusDescription
        /// </summary>
        [PropertyAttribute("StatusDescription")]
        public string StatusDescription
        {
            get
            {
                return _StatusDescription;
            }

            set
            {
                SetValue("StatusDescription", value);
                _StatusDescription = value;
            }
        }

        private string _StatusIconHint;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ManagedEntity.StatusIconHint Field StatusIconHint
        /// </summary>
        [PropertyAttribute("StatusIconHint")]
        public string StatusIconHint
        {
            get
            {
                return _StatusIconHint;
            }

            set
            {
                SetValue("StatusIconHint", value);
                _StatusIconHint = value;
            }
        }

        private string _StatusLED;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ManagedEntity.StatusLED Field StatusLED
        /// </summary>
        [PropertyAttribute("StatusLED")]
        public string StatusLED
        {
            get
            {
                return _StatusLED;
            }

            set
            {
                SetValue("StatusLED", value);
                _StatusLED = value;
            }
        }

        /// <summary>
        /// UnManageFrom and UnManageUntil are independent nullable values. Nothing here checks that
        /// From comes before Until.
        /// </summary>
        private DateTime? _UnManageFrom;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ManagedEntity.UnManageFrom Field UnManageFrom
        /// </summary>
        [PropertyAttribute("UnManageFrom")]
        public DateTime? UnManageFrom
        {
            get
            {
                return _UnManageFrom;
            }

            set
            {
                SetValue("UnManageFrom", value);
                _UnManageFrom = value;
            }
        }

        /// <summary>
        /// A null value means no end time is set.
        /// </summary>
        private DateTime? _UnManageUntil;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ManagedEntity.UnManageUntil Field UnManageUntil
        /// </summary>
        [PropertyAttribute("UnManageUntil")]
        public DateTime? UnManageUntil
        {
            get
            {
                return _UnManageUntil;
            }

            set
            {
                SetValue("UnManageUntil", value);
                _UnManageUntil = value;
            }
        }

        /// <summary>
        /// This is a nullable bool: null means the value is unknown or unset, which differs from
        /// false.
        /// </summary>
        private bool? _UnManaged;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ManagedEntity.UnManaged Field UnManaged
        /// </summary>
        [PropertyAttribute("UnManaged")]
        public bool? UnManaged
        {
            get
            {
                return _UnManaged;
            }

            set
            {
                // Reports through SetValue before storing, like the other setters.
                SetValue("UnManaged", value);
                _UnManaged = value;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// SwisEntity.Create<ManagedEntity> ondemand method
        /// Create a new ManagedEntity and return a reference to the created entity
        /// </summary>
        public static ManagedEntity Create(SwisContext db, ManagedEntity entityToCreate)
        {
            // The type name must match the EntityAttribute "System.ManagedEntity".
            return SwisEntity.Create<ManagedEntity>(db, "System.ManagedEntity", entityToCreate);
        }

        /// <summary>
        /// SwisEntity.Create<ManagedEntity> method
        /// Create a new ManagedEntity and return a reference to the created entity
        /// </summary>
        public ManagedEntity Create(SwisContext db)
        {
            // Creates the record from this instance's values.
            return SwisEntity.Create<ManagedEntity>(db, "System.ManagedEntity", this);
        }
        /// <summary>
        /// SwisEntity.Read<ManagedEntity> ondemand method
        /// Reads a ManagedEntity and returns it as a SwisEntityMapper.System.ManagedEntity mapped object.
        /// </summary>
        public static ManagedEntity Read(SwisContext db, string Uri)
        {
            // The Uri parameter shadows the inherited property.
            return SwisEntity.Read<ManagedEntity>(db, Uri);
        }

        /// <summary>
        /// SwisEntity.Read<ManagedEntity> method
        /// Reads a ManagedEntity and returns it as a SwisEntityMapper.System.ManagedEntity mapped object.
        /// </summary>
        public ManagedEntity Read(SwisContext db)
        {
            // Returns a separately read object. This instance stays as it was.
            return SwisEntity.Read<ManagedEntity>(db, Uri);
        }
        /// <summary>
        /// SwisEntity.Update<ManagedEntity> ondemand method
        /// Updates a ManagedEntity with values from a given object
        /// </summary>
        public static void Update(SwisContext db, ManagedEntity entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet is forwarded unchanged.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// SwisEntity.Update<ManagedEntity> method
        /// Updates a ManagedEntity with values from a given object
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        /// SwisEntity.Delete<ManagedEntity> ondemand method
        /// Deletes a ManagedEntity with values from a given object
        /// </summary>
        public static void Delete(SwisContext db, ManagedEntity entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// SwisEntity.BulkDelete<ManagedEntity> ondemand method
        /// Deletes multiple ManagedEntity with values from a given object
        /// </summary>
        public static void BulkDelete(SwisContext db, ManagedEntity[] entitiesToDelete)
        {
            // Deletes the whole array in one call.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// SwisEntity.Delete<ManagedEntity> method
        /// Deletes a ManagedEntity with values from a given object
        /// </summary>
        public void Delete(SwisContext db)
        {
            // Deletes the record this instance describes.
            SwisEntity.Delete(db, this);
        }
        #endregion methods
    }
}
