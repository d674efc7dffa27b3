/*
 * Loads detector entries from the NtmDuplicateDetectors config section into a plain list. The
 * parameterless GetConfiguration locates the config file beside this assembly, stepping out of a
 * Service subfolder, then delegates to the overload taking an opened Configuration.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;

namespace ValteMex.NTM.BusinessLayer.DuplicateDetectors.Configuration
{
    public class NtmDuplicateDetectorsConfiguration
	{
		private const string NTM_DUPLICATE_DETECTORS_SECTION_NAME = "NtmDuplicateDetectors";

		private readonly List<NtmDuplicateDetectorElement> _detectorList;

		public List<NtmDuplicateDetectorElement> NtmDuplicateDetectors => _detectorList;

		public NtmDuplicateDetectorsConfiguration()
		{
			_detectorList = new List<NtmDuplicateDetectorElement>();
		}

		public NtmDuplicateDetectorsConfiguration(IEnumerable<NtmDuplicateDetectorElement> detecters)
		{
			_detectorList = new List<NtmDuplicateDetectorElement>(detecters);
		}

		public static NtmDuplicateDetectorsConfiguration GetConfiguration(System.Configuration.Configuration configuration)
		{
			// A missing section, or one of another type, leaves the list empty instead of failing.
			var rec = configuration.GetSection(NTM_DUPLICATE_DETECTORS_SECTION_NAME)
                as NtmDuplicateDetectorConfigurationSection;
            var returnValue = new NtmDuplicateDetectorsConfiguration();

			if (rec != null)
			{
				foreach (NtmDuplicateDetectorElement detectorElement in rec.NtmDuplicateDetectors)
					returnValue.NtmDuplicateDetectors.Add(detectorElement);
			}
			return returnValue;
		}

		public static NtmDuplicateDetectorsConfiguration GetConfiguration()
		{
			var configurationFile = Assembly.GetExecutingAssembly().Location;
			// Example: C:\App\Service\ValteMex.NTM.BusinessLayer.dll becomes
			// C:\App\ValteMex.NTM.BusinessLayer.dll; the match is case-sensitive, so any other
			// path passes unchanged.
			configurationFile = configurationFile.Replace(@"\Service\ValteMex.NTM.BusinessLayer.dll",
				@"\ValteMex.NTM.BusinessLayer.dll");

			// OpenExeConfiguration appends .config to this path.
			var configuration = ConfigurationManager.OpenExeConfiguration(configurationFile);

			return GetConfiguration(configuration);
		}
	}
}
