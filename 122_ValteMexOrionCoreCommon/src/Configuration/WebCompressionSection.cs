using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace ValteMex.Orion.Core.Common.Configuration
{
	/// <summary>
	/// Web compression settings
	/// </summary>
	public class WebCompressionSection : System.Configuration.ConfigurationSection
	{
		/// <summary>
		/// handler section name
		/// </summary>
		public const string SECTION_NAME = "sw.web.compression";

		/// <summary>
		/// Get config folder
		/// </summary>
		/// <returns>config folder</returns>
		public static string GetPersistentConfigFolder()
		{
			// The folder sits under the machine-wide application data folder, so every user and
			// service on the host resolves the same location.
			string programData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			return Path.Combine(programData, "ValteMex");
		}

		/// <summary>
		/// Get persistent config file
		/// </summary>
		/// <returns>config file name</returns>
		public static string GetPersistentConfigFile()
		{
			// Yields "sw.web.compression.config", so the file name stays tied to the section name.
			return string.Format("{0}.config", SECTION_NAME);
		}

		/// <summary>
		/// Compression rule collection
		/// </summary>
		[ConfigurationProperty("settings", IsDefaultCollection = true, IsRequired = false)]
		[ConfigurationCollection(typeof(ConfigurationHelper.GenericElementCollection<WebCompressionRule>),
			AddItemName = "add",
			ClearItemsName = "clear",
			RemoveItemName = "remove")]
		public ConfigurationHelper.GenericElementCollection<WebCompressionRule> Settings
		{
			get { return this["settings"] as ConfigurationHelper.GenericElementCollection<WebCompressionRule>; }
			set { this["settings"] = value; }
		}

		/// <summary>
		/// Url collection
		/// </summary>
		[ConfigurationProperty("exclusions", IsDefaultCollection = false, IsRequired = false)]
		[ConfigurationCollection(typeof(ConfigurationHelper.GenericElementCollection<WebCompressionExclusion>),
			AddItemName = "add",
			ClearItemsName = "clear",
			RemoveItemName = "remove")]
		public ConfigurationHelper.GenericElementCollection<WebCompressionExclusion> Exclusions
		{
			get { return this["exclusions"] as ConfigurationHelper.GenericElementCollection<WebCompressionExclusion>; }
			set { this["exclusions"] = value; }
		}

		/// <summary>
		/// Get rule
		/// </summary>
		/// <param name="section">compression section</param>
		/// <param name="path">path</param>
		/// <returns>rule</returns>
		public static WebCompressionRule GetRule(WebCompressionSection section, string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}

			WebCompressionRule rule = new WebCompressionRule();

			if (section != null)
			{
				// ToDictionary throws on a duplicate Name, so two rules with the same name make
				// every lookup fail.
				var rules = section.Settings.Cast<WebCompressionRule>().ToDictionary(x => x.Name, x => x);
				WebCompressionRule value;
				// The rule with an empty name acts as the global base and is merged before any
				// path-specific rule.
				if (rules.TryGetValue(string.Empty, out value))
				{
					rule.Merge(value);
				}

				string currentFragment = string.Empty;
				// The pattern puts back the exact run it matched, so this leaves the path
				// unchanged; fragments are trimmed in the loop below instead.
				path = Regex.Replace(path ?? string.Empty, @"([.]+|[\s]+)", "$1");
				string[] fragments = path.Split('.');
				// Rules merge from the shortest prefix to the longest, so for "a.b.c" the rules
				// "a", "a.b" and "a.b.c" apply in that order and the more specific one merges
				// last.
				foreach (string fragment in fragments.Select(x => x.Trim()))
				{
					// No dot goes before the first fragment, so prefixes come out as "a", "a.b",
					// and so on.
					if (currentFragment.Length > 0)
					{
						currentFragment += ".";
					}

					currentFragment += fragment;
					if (rules.TryGetValue(currentFragment, out value))
					{
						rule.Merge(value);
					}
				}
			}

			// defaults
			if (rule.Enable == null)
			{
				rule.Enable = false;
			}

			if (rule.Install == null)
			{
				rule.Install = false;
			}

			if (rule.Level == null)
			{
				rule.Level = 0x4;
			}

			return rule;
		}
	}

	/// <summary>
	/// Represent url match exclusion
	/// </summary>
	public class WebCompressionExclusion : System.Configuration.ConfigurationElement
	{
		/// <summary>
		/// Creates a new instance of WebCompressionExclusion
		/// </summary>
		public WebCompressionExclusion()
		{ }

		/// <summary>
		/// Creates a new instance of WebCompressionExclusion
		/// </summary>
		/// <param name="url"></param>
		public WebCompressionExclusion(string url)
		{
			// Url is a required attribute with an empty default, so a blank url is a valid element
			// value.
			this.Url = url;
		}

		/// <summary>
		/// Request excluded host
		/// </summary>
		[ConfigurationProperty("url", IsRequired = true, DefaultValue = "")]
		public string Url
		{
			get { return (string)this["url"]; }
			set { this["url"] = value; }
		}

		/// <summary>
		/// Gets URL
		/// </summary>
		/// <returns>URL</returns>
		public override string ToString()
		{
			return this.Url;
		}
	}
}
