/*
 * Binds repeated NtmDuplicateDetector entries into a keyed config collection. Every element the
 * framework creates through CreateNewElement is also recorded in a private list, and the typed
 * GetEnumerator hands that list back instead of the base collection.
 */
using System.Collections.Generic;
using System.Configuration;

namespace ValteMex.NTM.BusinessLayer.DuplicateDetectors.Configuration
{
	public class NtmDuplicateDetectorCollection : ConfigurationElementCollection
	{
		private readonly List<NtmDuplicateDetectorElement> _detectorElements;


		public NtmDuplicateDetectorCollection()
		{
			_detectorElements = new List<NtmDuplicateDetectorElement>();
		}


		protected override ConfigurationElement CreateNewElement()
		{
			var serviceElement = new NtmDuplicateDetectorElement();
			_detectorElements.Add(serviceElement);
			return serviceElement;
		}

		protected override object GetElementKey(ConfigurationElement element)
		{
			// Each element is keyed by its required name attribute.
			var ne = ((NtmDuplicateDetectorElement)element).NtmDetectorName;
			return ne;
		}

		public IEnumerator<NtmDuplicateDetectorElement> GetEnumerator()
		{
			return _detectorElements.GetEnumerator();
		}
	}
}
