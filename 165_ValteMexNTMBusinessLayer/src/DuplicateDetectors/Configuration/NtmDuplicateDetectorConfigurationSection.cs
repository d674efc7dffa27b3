/*
 * Declares a config section whose NtmDuplicateDetector child entries form its default, unnamed
 * collection, fetched through the empty-string property key.
 */
using System.Configuration;

namespace ValteMex.NTM.BusinessLayer.DuplicateDetectors.Configuration
{
    public class NtmDuplicateDetectorConfigurationSection : ConfigurationSection
    {
        [ConfigurationProperty("", IsDefaultCollection = true)]
        [ConfigurationCollection(typeof(NtmDuplicateDetectorCollection), AddItemName = "NtmDuplicateDetector")]
        public NtmDuplicateDetectorCollection NtmDuplicateDetectors => (NtmDuplicateDetectorCollection) base[string.Empty];
	}
}
