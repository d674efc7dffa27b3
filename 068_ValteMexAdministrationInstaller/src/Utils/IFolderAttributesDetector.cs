/*
 * Declares two checks on a path: which folder attributes are disallowed there, and whether its
 * drive is read-only.
 */
using System.Collections.Generic;
using System.IO;

namespace ValteMex.Administration.Installer.Utils
{
	public interface IFolderAttributesDetector
	{
		IReadOnlyList<FileAttributes> GetNotAllowedFolderAttributes(string path);

		bool IsDriveReadOnly(string path);
	}
}
