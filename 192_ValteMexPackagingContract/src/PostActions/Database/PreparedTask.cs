using System.Xml.Serialization;

namespace ValteMex.Packaging.Contract.PostActions.Database
{
	/// <summary>
	/// Stored form (a .sqlpack file) of a package's SQL scripts: run before and after the update,
	/// on install and on uninstall. A missing script is null.
	/// </summary>
	[XmlType("preparedTask")]
	[XmlRoot("preparedTask")]
	public class PreparedTask
	{
		[XmlElement("packageId")]
		public string PackageId { get; set; }

		[XmlElement("beforeAction")]
		public string BeforeActionSqlScript { get; set; }

		[XmlElement("installAction")]
		public string InstallActionSqlScript { get; set; }

		[XmlElement("afterAction")]
		public string AfterActionSqlScript { get; set; }

		[XmlElement("uninstallAction")]
		public string UninstallActionSqlScript { get; set; }

		public IPreparedTask GetPreparedTask()
		{
			return new Task(new PackageID(PackageId), this);
		}

		private class Task : IPreparedTask
		{
			public Task(PackageID package, PreparedTask stored)
			{
				Package = package;
				BeforeActionSqlScript = stored.BeforeActionSqlScript;
				InstallActionSqlScript = stored.InstallActionSqlScript;
				AfterActionSqlScript = stored.AfterActionSqlScript;
				UninstallActionSqlScript = stored.UninstallActionSqlScript;
			}

			public PackageID Package { get; }

			public string AfterActionSqlScript { get; }

			public string InstallActionSqlScript { get; }

			public string BeforeActionSqlScript { get; }

			public string UninstallActionSqlScript { get; }
		}
	}
}
