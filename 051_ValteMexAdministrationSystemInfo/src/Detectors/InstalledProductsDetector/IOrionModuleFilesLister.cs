/*
 * Declares a listing of module file paths and a check for a beta file.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface IOrionModuleFilesLister
	{
		IReadOnlyList<string> GetFiles();

		bool ExistsBetaFile();
	}
}
