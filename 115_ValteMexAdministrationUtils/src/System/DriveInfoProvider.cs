/*
 * Lists every drive the system reports and wraps each one in a DriveInfoWrapper, returning them as
 * an interface-typed array.
 */
using System.IO;
using System.Linq;
using ValteMex.Administration.Utils.Wrappers;

namespace ValteMex.Administration.Utils.System
{
	public class DriveInfoProvider : IDriveInfoProvider
	{
		public IDriveInfoWrapper[] GetDrives()
		{
			return DriveInfo.GetDrives().Select(drive => new DriveInfoWrapper(drive)).ToArray<IDriveInfoWrapper>();
		}
	}
}
