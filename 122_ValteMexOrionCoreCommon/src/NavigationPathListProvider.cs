using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Interfaces;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Reads the white and black lists of navigation paths from the XML files that match
	/// <see cref="NavigationPathListFilePattern"/> (relative to the program folder), once, on first use:
	/// &lt;NavigationPathLists&gt;&lt;WhiteList Key="Orion.Nodes"&gt;&lt;Path&gt;Interfaces.Volumes&lt;/Path&gt;&lt;/WhiteList&gt;
	/// &lt;BlackList Key="..."&gt;...&lt;/BlackList&gt;&lt;/NavigationPathLists&gt;. The key is an entity name, or
	/// "Link@Entity" for an entity reached through a link.
	/// </summary>
	public abstract class NavigationPathListProvider : INavigationPathListProvider
	{
		private static readonly Log log = new Log();
		private readonly Lazy<Tuple<IDictionary<string, ISet<PathListItem>>, IDictionary<string, ISet<PathListItem>>>> lists;

		protected NavigationPathListProvider()
		{
			lists = new Lazy<Tuple<IDictionary<string, ISet<PathListItem>>, IDictionary<string, ISet<PathListItem>>>>(Load);
		}

		protected abstract string NavigationPathListFilePattern { get; }

		public IDictionary<string, ISet<PathListItem>> GetWhiteList()
		{
			return lists.Value.Item1;
		}

		public IEnumerable<PathListItem> GetWhiteList(string key)
		{
			ISet<PathListItem> items;
			return GetWhiteList().TryGetValue(key, out items) ? items : Enumerable.Empty<PathListItem>();
		}

		public IDictionary<string, ISet<PathListItem>> GetBlackList()
		{
			return lists.Value.Item2;
		}

		public IEnumerable<PathListItem> GetBlackList(string key)
		{
			ISet<PathListItem> items;
			return GetBlackList().TryGetValue(key, out items) ? items : Enumerable.Empty<PathListItem>();
		}

		public bool AreListsEmpty()
		{
			return GetWhiteList().Count == 0 && GetBlackList().Count == 0;
		}

		private Tuple<IDictionary<string, ISet<PathListItem>>, IDictionary<string, ISet<PathListItem>>> Load()
		{
			var white = new Dictionary<string, ISet<PathListItem>>(StringComparer.OrdinalIgnoreCase);
			var black = new Dictionary<string, ISet<PathListItem>>(StringComparer.OrdinalIgnoreCase);

			var pattern = NavigationPathListFilePattern.Replace('\\', Path.DirectorySeparatorChar);
			var directory = Path.GetDirectoryName(pattern);
			if (!Path.IsPathRooted(directory))
				directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, directory);

			if (Directory.Exists(directory))
			{
				foreach (var file in Directory.GetFiles(directory, Path.GetFileName(pattern)))
				{
					log.DebugFormat("Loading navigation path lists from {0}", file);
					var root = XDocument.Load(file).Root;
					AddItems(white, root.Elements("WhiteList"));
					AddItems(black, root.Elements("BlackList"));
				}
			}

			return Tuple.Create<IDictionary<string, ISet<PathListItem>>, IDictionary<string, ISet<PathListItem>>>(white, black);
		}

		private static void AddItems(IDictionary<string, ISet<PathListItem>> list, IEnumerable<XElement> groups)
		{
			foreach (var group in groups)
			{
				var key = (string)group.Attribute("Key");
				ISet<PathListItem> items;
				if (!list.TryGetValue(key, out items))
					list[key] = items = new HashSet<PathListItem>();

				foreach (var path in group.Elements("Path"))
					items.Add(new PathListItem(path.Value.Trim()));
			}
		}
	}
}
