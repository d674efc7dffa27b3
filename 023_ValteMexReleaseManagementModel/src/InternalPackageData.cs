/*
 * Holds a package's internal tracking data: ticket, build and upload identifiers with their URLs,
 * the CatalogStage and FragmentSource, and a day offset used with the GA date. Clone copies each
 * member across by assignment.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.ReleaseManagement.Model
{
    [SuppressMessage("Microsoft.Maintainability", "CA1515:ConsiderMakingPublicTypesInternal", Justification = "Used in deserialization from JSON")]
    [Serializable]
    [DataContract]
    public class InternalPackageData
    {
        [DataMember(Name = "JiraTicketId", IsRequired = false, EmitDefaultValue = true)]
        public string JiraTicketId { get; set; }

        [DataMember(Name = "JiraTicketUrl", IsRequired = false, EmitDefaultValue = true)]
        public string JiraTicketUrl { get; set; }

        /// <summary>
        /// IsRequired makes deserialization fail when CatalogStage is missing from the input,
        /// unlike every other member here.
        /// </summary>
        [DataMember(Name = "CatalogStage", IsRequired = true)]
        public CatalogStage CatalogStage { get; set; }
        
        /// <summary>
        /// nameof ties the serialized name to the property name, so renaming the property also
        /// changes the name in the data.
        /// </summary>
        [DataMember(Name = nameof(FragmentSource), IsRequired = false, EmitDefaultValue = true)]
        public FragmentSource FragmentSource { get; set; }

        [DataMember(Name = "TcBuildId", IsRequired = false, EmitDefaultValue = true)]
        public string TcBuildId { get; set; }

        [DataMember(Name = "TcBuildUrl", IsRequired = false, EmitDefaultValue = true)]
        public string TcBuildUrl { get; set; }

        /// <summary>
        /// TeamCity job that built full offline update bundle .zip
        /// </summary>
        [DataMember(Name = "OfflineBundleTcBuildId", IsRequired = false, EmitDefaultValue = true)]
        public string OfflineBundleTcBuildId { get; set; }

        /// <summary>
        /// TeamCity job that built full offline update bundle .zip
        /// </summary>
        [DataMember(Name = "OfflineBundleTcBuildUrl", IsRequired = false, EmitDefaultValue = true)]
        public string OfflineBundleTcBuildUrl{ get; set; }

        [DataMember(Name = nameof(RpUploadId), IsRequired = false, EmitDefaultValue = true)]
        public string RpUploadId { get; set; }

        /// <summary>
        /// The initializer value of 30 holds under Json.NET, which runs the constructor;
        /// DataContractSerializer creates objects without running initializers, so an absent member
        /// there leaves 0.
        /// </summary>
        private int _GaDateOffsetInDays = 30;

        /// <summary>
        /// EmitDefaultValue false omits the member when it is 0; reading that output back through
        /// Json.NET then yields 30, not 0, because the missing member leaves the initializer value.
        /// </summary>
        [DataMember(Name = "GaDateOffsetInDays", IsRequired = false, EmitDefaultValue = false)]
        public int GaDateOffsetInDays
        {
            get => _GaDateOffsetInDays;
            set => _GaDateOffsetInDays = value;
        }

        /// <summary>
        /// Copies every serialized member; a member added to the class must also be added here, or
        /// clones lose it.
        /// </summary>
        public InternalPackageData Clone()
        {
            return new InternalPackageData
            {
                JiraTicketId = JiraTicketId,
                JiraTicketUrl = JiraTicketUrl,
                CatalogStage = CatalogStage,
                FragmentSource = FragmentSource,
                TcBuildId = TcBuildId,
                TcBuildUrl = TcBuildUrl,
                OfflineBundleTcBuildId = OfflineBundleTcBuildId,
                OfflineBundleTcBuildUrl = OfflineBundleTcBuildUrl,
                RpUploadId = RpUploadId,
                GaDateOffsetInDays = GaDateOffsetInDays
            };
        }
    }
}
