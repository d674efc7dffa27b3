using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    /// <summary>
    /// Client-side view of Orion.LicenseSaturation. It holds one row per ElementType with counts
    /// and a saturation value.
    /// </summary>
    [EntityAttribute("Orion.LicenseSaturation")]
    public class LicenseSaturation : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ValteMex.InformationService.Linq.ISwisEntity
    {
        /// <summary>
        /// Both DisplayName and ElementType map to Orion.LicenseSaturation.ElementType, so a
        /// display name read through this mapping equals the element type. There is no DisplayName
        /// property in this class.
        /// </summary>
        public LicenseSaturation()
        {
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>() { { "AvailableCount", "Orion.LicenseSaturation.AvailableCount" }, { "DisplayName", "Orion.LicenseSaturation.ElementType" }, { "ElementCount", "Orion.LicenseSaturation.ElementCount" }, { "ElementType", "Orion.LicenseSaturation.ElementType" }, { "MaxCount", "Orion.LicenseSaturation.MaxCount" }, { "Saturation", "Orion.LicenseSaturation.Saturation" } };
        }

        /// <summary>
        /// AvailableCount, ElementCount and MaxCount are read as given. The class does not compute
        /// one from the others or check that they agree.
        /// </summary>
        private int? _AvailableCount;
        [PropertyAttribute("AvailableCount")]
        public int? AvailableCount
        {
            get { return _AvailableCount; }
            set
            {
                // Each setter here reports the value with SetValue and then stores the field the
                // getter returns. Keep the name strings the same.
                this.SetValue("AvailableCount", value);;
                _AvailableCount = value;
            }
        }
        private int? _ElementCount;
        [PropertyAttribute("ElementCount")]
        public int? ElementCount
        {
            get { return _ElementCount; }
            set
            {
                this.SetValue("ElementCount", value);;
                _ElementCount = value;
            }
        }
        private string _ElementType;
        /// <summary>
        /// ElementType is the key, and it is a string rather than a number. Compare keys as text.
        /// </summary>
        [PropertyAttribute("ElementType", Key = true)]
        public string ElementType
        {
            get { return _ElementType; }
            set
            {
                this.SetValue("ElementType", value);;
                _ElementType = value;
            }
        }
        private int? _MaxCount;
        [PropertyAttribute("MaxCount")]
        public int? MaxCount
        {
            get { return _MaxCount; }
            set
            {
                this.SetValue("MaxCount", value);;
                _MaxCount = value;
            }
        }
        /// <summary>
        /// Saturation is a nullable double supplied by the service. This class does not compute it
        /// from ElementCount and MaxCount or limit its range.
        /// </summary>
        private double? _Saturation;
        [PropertyAttribute("Saturation")]
        public double? Saturation
        {
            get { return _Saturation; }
            set
            {
                this.SetValue("Saturation", value);;
                _Saturation = value;
            }
        }
        /// <summary>
        ///  Inserts a new instance of an ISwisEntity type into a SWIS source.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToCreate"> instance to insert into the Information Service.</param>
        /// <returns>A LicenseSaturation instance created by the Information Service with server-initialized properties set.</returns>
        public static LicenseSaturation Create(ValteMex.InformationService.Linq.SwisContext db, LicenseSaturation entityToCreate)
        {
            // The entity name must match the EntityAttribute on this class.
            return SwisEntity.Create<LicenseSaturation>(db, "Orion.LicenseSaturation", entityToCreate);
        }
        /// <summary>
        /// Inserts a new instance of an ISwisEntity type into a SWIS source.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <returns>A LicenseSaturation instance created by the Information Service with server-initialized properties set.</returns>
        public LicenseSaturation Create(ValteMex.InformationService.Linq.SwisContext db)
        {
            // Sends this instance. The result is a new object.
            return SwisEntity.Create<LicenseSaturation>(db, "Orion.LicenseSaturation", this);
        }
        /// <summary>
        ///  Selects an instance of LicenseSaturation from the SWIS, based on its URI.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="Uri">the URI of the instance to read</param>
        public static LicenseSaturation Read(ValteMex.InformationService.Linq.SwisContext db, string Uri)
        {
            return SwisEntity.Read<LicenseSaturation>(db, Uri);
        }
        /// <summary>
        ///  Selects this instance of LicenseSaturation from the SWIS.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        public LicenseSaturation Read(ValteMex.InformationService.Linq.SwisContext db)
        {
            // Requires this instance's Uri to be set.
            return SwisEntity.Read<LicenseSaturation>(db, this.Uri);
        }
        /// <summary>
        ///  Updates a LicenseSaturation instance in the SWIS, identified by URI. The complete content of the given entity replaces the existing LicenseSaturation.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToUpdate">the LicenseSaturation object to update in the SWIS. Its URI identifies the instance to replace.</param>
        /// <param name="propertySet">an optional parameter to specify the PropertySet to update (should be null)</param>
        public static void Update(ValteMex.InformationService.Linq.SwisContext db, LicenseSaturation entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet is the default and is passed on unchanged.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        /// <summary>
        ///  Updates the LicenseSaturation instance in the SWIS. It is identified by the Uri property of this instance. The complete content of the given entity replaces the existing LicenseSaturation.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="propertySet">an optional parameter to specify the PropertySet to update (should be null)</param>
        public void Update(ValteMex.InformationService.Linq.SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        ///  Deletes a LicenseSaturation instance in the SWIS, identified by URI.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToDelete">the LicenseSaturation instance to delete</param>
        public static void Delete(ValteMex.InformationService.Linq.SwisContext db, LicenseSaturation entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        /// <summary>
        /// Delete all items from an enumerable list of LicenseSaturation from the SWIS
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests.</param>
        /// <param name="entitiesToDelete">the items to be deleted</param>
        public static void BulkDelete(ValteMex.InformationService.Linq.SwisContext db, LicenseSaturation[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        /// <summary>
        ///  Deletes this LicenseSaturation instance from the SWIS.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        public void Delete(ValteMex.InformationService.Linq.SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
