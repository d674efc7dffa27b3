using System;

namespace ValteMex.Packaging.Contract.Plugins
{
	/// <summary>
	/// Put on an assembly to name a manifest section that is no longer supported.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ObsoleteManifestSectionAttribute : Attribute
	{
		public ObsoleteManifestSectionAttribute(string sectionName)
		{
			SectionName = sectionName;
		}

		public string SectionName { get; }
	}
}
