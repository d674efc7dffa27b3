/*
 * Declares a detector that returns drive space information for the database drive.
 */
using ValteMex.Administration.Utils.Wrappers;

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
	public interface IDbDriveSpaceDetector
	{
		IDriveSpaceWrapper GetDbDriveSpaceInfo();
	}
}
