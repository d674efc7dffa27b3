using System.Configuration;

namespace ValteMex.Orion.Core.Common.Configuration
{
	/// <summary>
	/// One compression rule of the sw.web.compression section. The rule with an empty name applies
	/// to every path; a named rule applies to the paths that begin with its dotted name. Unset
	/// values (null) are taken from the rules merged before it.
	/// </summary>
	public class WebCompressionRule : ConfigurationElement
	{
		[ConfigurationProperty("name", IsKey = true, IsRequired = false, DefaultValue = "")]
		public string Name
		{
			get { return (string)this["name"]; }
			set { this["name"] = value; }
		}

		[ConfigurationProperty("enable", IsRequired = false)]
		public bool? Enable
		{
			get { return (bool?)this["enable"]; }
			set { this["enable"] = value; }
		}

		[ConfigurationProperty("install", IsRequired = false)]
		public bool? Install
		{
			get { return (bool?)this["install"]; }
			set { this["install"] = value; }
		}

		[ConfigurationProperty("level", IsRequired = false)]
		public int? Level
		{
			get { return (int?)this["level"]; }
			set { this["level"] = value; }
		}

		/// <summary>
		/// Takes every value that the other rule sets.
		/// </summary>
		public void Merge(WebCompressionRule other)
		{
			if (other.Enable != null)
				Enable = other.Enable;
			if (other.Install != null)
				Install = other.Install;
			if (other.Level != null)
				Level = other.Level;
		}

		public override string ToString()
		{
			return Name ?? string.Empty;
		}
	}
}
