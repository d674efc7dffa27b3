using System.Xml;
using Microsoft.Extensions.Logging;
using ValteMex.Pluggability.IoC;

namespace ValteMex.Diags.Extensions.Common
{
	/// <summary>
	/// Task that does a unique file creation. As such, it cannot be run in parallel with another
	/// task that does unique file creation, such as <see cref="ZipArchiveTask"/>. 
	/// </summary>
	public abstract class UniqueFileTask : Task
	{
		/// <summary>
		/// Shared by all unique file tasks; logging only.
		/// </summary>
		private static readonly ILogger Log = Installer.GetLogger<UniqueFileTask>();

		public UniqueFileTask(XmlNode node)
			: base(node)
		{
		}

		public UniqueFileTask(string description)
			: base(description)
		{
		}

		/// <summary>
		/// Always true here, which marks every derived task as one that must not run in parallel
		/// with another unique file task.
		/// </summary>
		public override bool IsUniqueFileTask
		{
			get { return true; }
		}
	}
}
