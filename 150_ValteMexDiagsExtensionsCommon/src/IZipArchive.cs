using System.Collections.Generic;
using System.IO;

namespace ValteMex.Diags.Extensions.Common
{
	/// <summary>
	/// An interface that various diagnostic tasks can use to add data to the 
	/// final ZIP archive produced by the engine. Instantiated by engine and passed to
	/// task's run methods.
	/// </summary>
	public interface IZipArchive
	{
		void AddFile(string filePath, string zipEntryName);
		/// <summary>
		/// duplicatesWatcher is the dictionary shared across tasks that records entry names already
		/// written.
		/// </summary>
		void AddFile(string filePath, string zipEntryName, IDictionary<string, string> duplicatesWatcher);
		/// <summary>
		/// Adds the stream's content under zipEntryName.
		/// </summary>
		void AddStream(Stream source, string zipEntryName);
	}
}
