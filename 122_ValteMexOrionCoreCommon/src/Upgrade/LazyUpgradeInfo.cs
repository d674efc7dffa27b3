/*
 * Builds a read-only description of one lazy upgrade from a LazyUpgradeInfo XML element, which
 * LazyUpgradeManager uses to create and initialise the implementing type. The public constructor
 * requires nine child elements and checks that all of them are present before it parses the Guid
 * and numeric ones, so a missing or malformed value throws. EventTypeID is the only optional
 * element. Two internal factories skip parsing and return partly filled items whose Description is
 * "TEST_ONLY".
 */
using System;
using System.Xml.Linq;

namespace ValteMex.Orion.Core.Common.Upgrade
{
	public class LazyUpgradeInfo
	{
		// "TypeID", "TargetDbVersion", "Group", "Subgroup", "Description", "TypeName", "Assembly"
		public Guid TypeID { get; private set; }
		public int TargetDbVersion { get; private set; }
		public int Group { get; private set; }
		public int Subgroup { get; private set; }
		public int EventTypeID { get; private set; }
		public string Description { get; private set; }
		public string TypeName { get; private set; }
		public string Assembly { get; private set; }
		public int IntervalBetweenChunks { get; private set; }
		public XElement Configuration { get; private set; }

		/// <summary>
		/// Private, so code outside this assembly can only get an instance from XML. The factories
		/// below use it and leave every property they don't set at its default value.
		/// </summary>
		private LazyUpgradeInfo()
		{ }

		internal static LazyUpgradeInfo CreateEmptyItem()
		{
			return new LazyUpgradeInfo
			{
				Description = "TEST_ONLY",
			};
		}

		internal static LazyUpgradeInfo CreateFromTypeAndVersion(Guid typeID, int targetDbVersion)
		{
			return new LazyUpgradeInfo
			{
				Description = "TEST_ONLY",
				TypeID = typeID,
				TargetDbVersion = targetDbVersion,
			};
		}


		/// <summary>
		/// Each required element is checked for presence before any value is parsed, so the
		/// exception names the first missing element rather than failing inside a conversion.
		/// </summary>
		public LazyUpgradeInfo(XElement lazyUpgradeInfoElement)
		{
			if (lazyUpgradeInfoElement == null)
			{
				throw new ArgumentNullException("lazyUpgradeInfoElement");
			}

			var typeIDElement = lazyUpgradeInfoElement.Element("TypeID");
			var targetDbVersionElement = lazyUpgradeInfoElement.Element("TargetDbVersion");
			var groupElement = lazyUpgradeInfoElement.Element("Group");
			var subgroupElement = lazyUpgradeInfoElement.Element("Subgroup");
			var descriptionElement = lazyUpgradeInfoElement.Element("Description");
			var typeNameElement = lazyUpgradeInfoElement.Element("TypeName");
			var assemblyElement = lazyUpgradeInfoElement.Element("Assembly");
			var intervalBetweenChunksElement = lazyUpgradeInfoElement.Element("IntervalBetweenChunks");
			var configurationElement = lazyUpgradeInfoElement.Element("Configuration");
			var eventTypeIDElement = lazyUpgradeInfoElement.Element("EventTypeID");

			if (typeIDElement == null)
			{
				throw new ArgumentException("Missing information about TypeID");
			}
			if (targetDbVersionElement == null)
			{
				throw new ArgumentException("Missing information about TargetDbVersion");
			}
			if (groupElement == null)
			{
				throw new ArgumentException("Missing information about Group");
			}
			if (subgroupElement == null)
			{
				throw new ArgumentException("Missing information about Subgroup");
			}
			if (descriptionElement == null)
			{
				throw new ArgumentException("Missing information about Description");
			}
			if (typeNameElement == null)
			{
				throw new ArgumentException("Missing information about TypeName");
			}
			if (assemblyElement == null)
			{
				throw new ArgumentException("Missing information about Assembly");
			}
			if (intervalBetweenChunksElement == null)
			{
				throw new ArgumentException("Missing information about IntervalBetweenChunks");
			}
			if (configurationElement == null)
			{
				throw new ArgumentException("Missing information about Configuration");
			}

			// new Guid throws FormatException for text that is not a Guid. Convert.ToInt32 throws
			// FormatException or OverflowException, for example on "12a" or "3000000000".
			// ParseItems catches these and skips the element.
			this.TypeID = new Guid(typeIDElement.Value);
			this.TargetDbVersion = Convert.ToInt32(targetDbVersionElement.Value);
			this.Group = Convert.ToInt32(groupElement.Value);
			this.Subgroup = Convert.ToInt32(subgroupElement.Value);
			this.Description = descriptionElement.Value;
			this.TypeName = typeNameElement.Value;
			this.Assembly = assemblyElement.Value;
			this.IntervalBetweenChunks = Convert.ToInt32(intervalBetweenChunksElement.Value);
			// The whole element is kept rather than its text, because the manager passes it to
			// ILazyUpgrade.Init, which reads its child elements.
			this.Configuration = configurationElement;
			// Without the element the value becomes 1000. With it, the text must parse as an int
			// or the constructor throws.
			this.EventTypeID = (eventTypeIDElement != null) ? Convert.ToInt32(eventTypeIDElement.Value) : 1000;
		}
	}
}
