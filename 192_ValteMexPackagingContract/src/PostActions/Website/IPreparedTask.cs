/*
 * Website task awaiting commit, exposing its package, two flags and a file list, with each file's
 * data copied into a caller-supplied stream.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ValteMex.Packaging.Contract.PostActions.Website
{
	public interface IPreparedTask
	{
		PackageID Package { get; }

		Boolean Compiled { get; }

		Boolean Federated { get; }

		IEnumerable<string> GetFileList();

		IDisposable StartCopyFiles();

		void CopyFileDataToStream(string filename, Stream outputStream);
	}
}
