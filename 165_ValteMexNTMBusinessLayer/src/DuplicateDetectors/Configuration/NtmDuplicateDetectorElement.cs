/*
 * One detector entry with a required name, which is its collection key, and a required integer
 * priority.
 */
using System.Configuration;

namespace ValteMex.NTM.BusinessLayer.DuplicateDetectors.Configuration
{
	public class NtmDuplicateDetectorElement : ConfigurationElement
	{
		[ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string NtmDetectorName => (string) base["name"];

        [ConfigurationProperty("priority", IsRequired = true, IsKey = false)]
		public int Priority => (int) base["priority"];
    }
}
