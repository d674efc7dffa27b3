using System;

namespace ValteMex.Diags.Extensions.Common
{
	/// <summary>
	/// Encapsulates arguments for <see cref="ZipArchiveBase.EngineRunStoringStatusChanged"/> event of <see cref="ZipArchiveBase"/>.
	/// </summary>
	public class StoringFileStatusChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Description is the file or directory text shown while storing.
		/// </summary>
		public StoringFileStatusChangedEventArgs(string description)
		{
			this.Description = description;
		}

		/// <summary>
		/// File or directory being added to archive.
		/// </summary>
		public string Description { get; private set; }
	}
}
