/*
 * Defines the two-layer shape shared by schema elements: an outer SchemaElement knows its parent
 * and forwards its names and source position to an InternalBase that holds the data. Internal<T>
 * adds GetOuterSchemaElement, which wraps an internal element for a given parent.
 * SchemaElementExtensions uses it to build a SchemaElementDictionary, a case-insensitive
 * collection keyed by Identity that rejects duplicates and raises events on every add, replace and
 * remove. SourcePositionInfo records where in an XML source an element was read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;
using ValteMex.Logging;

namespace ValteMex.Data.Entity.SchemaModel
{
	/// <summary>
	/// Every name and position property reads through to InternalElement, so two wrappers over the
	/// same internal element with different parents report the same Identity.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Identity={Identity}")]
	internal abstract class SchemaElement : ISchemaElement
	{
		private readonly SchemaElement _parent;
		private readonly InternalBase _internalElement;

		internal abstract void Accept(SchemaElementVisitor visitor);
		internal abstract TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor);

		/// <summary>
		/// internalElement is required; parent may be null, which is what the factories pass for
		/// free-standing elements.
		/// </summary>
		protected SchemaElement(SchemaElement parent, InternalBase internalElement)
		{
			ArgumentCheck.NotNull(internalElement, nameof(internalElement));

			_parent = parent;
			_internalElement = internalElement;
		}

		public string Identity
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return InternalElement.Identity; }
		}

		/// <summary>
		/// Returns the same value as Identity; nothing here builds a longer qualified name.
		/// </summary>
		public string FullName
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return InternalElement.Identity; }
		}

		public string Name
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return InternalElement.Name; }
		}

		public string DisplayName
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return InternalElement.DisplayName; }
		}

		public string Description
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return InternalElement.Description; }
		}

		ISchemaElement ISchemaElement.Parent => Parent;

		public int LineNumber => InternalElement.LineNumber;

		public int LinePosition => InternalElement.LinePosition;

		public string SourceFile => InternalElement.SourceFile;

		public SchemaElement Parent => _parent;

		internal InternalBase InternalElement => _internalElement;

		internal virtual void Resolve(ResolveContext context)
		{ }

		/// <summary>
		/// The name, display name and description are stored through StringTable.Get. The
		/// parameterless constructor leaves all three null and the source position at its default.
		/// </summary>
		internal abstract class InternalBase
		{
			private readonly string _name;
			private readonly string _displayName;
			private readonly string _description;
			protected readonly SourcePositionInfo _sourcePositionInfo;

			protected InternalBase()
			{
			}

			protected InternalBase(string name)
			{
				ArgumentCheck.NotNullOrEmpty(name, nameof(name));

				_name = StringTable.Get(name);
			}

			protected InternalBase(string name, string displayName) : this(name)
			{
				_displayName = StringTable.Get(displayName);
			}

			protected InternalBase(string name, string displayName, string description) : this(name, displayName)
			{
				_description = StringTable.Get(description);
			}

			protected InternalBase(string name, string displayName, string description, SourcePositionInfo sourcePositionInfo) : this(name, displayName, description)
			{
				_sourcePositionInfo = sourcePositionInfo;
			}

			/// <summary>
			/// Defaults to Name; derived internals may override it, and SchemaElementDictionary
			/// keys its items by this value.
			/// </summary>
			internal virtual string Identity
			{
				[System.Diagnostics.DebuggerStepThrough]
				get { return Name; }
			}

			internal virtual string Name
			{
				[System.Diagnostics.DebuggerStepThrough]
				get { return _name; }
			}

			internal virtual string DisplayName
			{
				[System.Diagnostics.DebuggerStepThrough]
				get { return _displayName; }
			}

			internal virtual string Description
			{
				[System.Diagnostics.DebuggerStepThrough]
				get { return _description; }
			}

			internal int LineNumber => _sourcePositionInfo.LineNumber;

			internal int LinePosition => _sourcePositionInfo.LinePosition;

			internal string SourceFile => _sourcePositionInfo.SourceFile;
		}

		internal abstract class Internal<T> : InternalBase where T : SchemaElement
		{
			internal abstract T GetOuterSchemaElement(SchemaElement parent);

			protected Internal() { }

			protected Internal(string name) : base(name) { }

			protected Internal(string name, string displayName) : base(name, displayName) { }

			protected Internal(string name, string displayName, string description) : base(name, displayName, description) { }

			protected Internal(string name, string displayName, string description, SourcePositionInfo sourcePositionInfo) : base(name, displayName, description, sourcePositionInfo) { }
		}
	}

	internal struct SourcePositionInfo
	{
		/// <summary>
		/// A null node leaves line and position at 0 and the file null. XObject implements
		/// IXmlLineInfo, but the numbers are 0 unless the XML was loaded with line info enabled.
		/// </summary>
		public SourcePositionInfo(System.Xml.Linq.XObject node)
			: this()
		{
			if (node != null)
			{
				LineNumber = ((System.Xml.IXmlLineInfo)node).LineNumber;
				LinePosition = ((System.Xml.IXmlLineInfo)node).LinePosition;
				SourceFile = StringTable.Get(node.BaseUri);

				if (Uri.IsWellFormedUriString(SourceFile, UriKind.Absolute) && new Uri(SourceFile).IsFile)
				{
					SourceFile = StringTable.Get(new Uri(SourceFile).LocalPath);
				}
			}
		}

		public int LineNumber { get; private set; }

		public int LinePosition { get; private set; }

		public string SourceFile { get; private set; }
	}

	/// <summary>
	/// Keys come from each item's Identity and compare case-insensitively, so "Orders" and "orders"
	/// count as the same key.
	/// </summary>
	internal class SchemaElementDictionary<T> : System.Collections.ObjectModel.KeyedCollection<string, T>, ISchemaElementDictionary<T> where T : SchemaElement
	{
		internal delegate void SchemaTypeHandler(object sender, T type);

		internal event SchemaTypeHandler SchemaTypeAdded;

		internal event SchemaTypeHandler SchemaTypeRemoved;

		public SchemaElementDictionary()
			: base(StringComparer.OrdinalIgnoreCase)
		{
		}

		public SchemaElementDictionary(IEnumerable<T> copy)
			: this()
		{
			Add(copy);
		}

		/// <summary>
		/// Rejects null items and duplicate keys before inserting, then raises SchemaTypeAdded. An
		/// item whose Identity is null skips the duplicate check and, as KeyedCollection does for
		/// null keys, is stored without a key entry, so it can be reached by index but not by key.
		/// </summary>
		protected override void InsertItem(int index, T item)
		{
			ExceptionHelper.CheckNotNull("item", item);

			string newKey = GetKeyForItem(item);

			if (newKey != null && Contains(newKey))
			{
				throw new ArgumentException($"An item with the key '{newKey}' already exists");
			}

			base.InsertItem(index, item);

			OnSchemaTypeAdded(item);
		}

		protected override void RemoveItem(int index)
		{
			T item = this[index];
			// The item is read before removal so that the event can carry it, and the event fires
			// only after the collection has changed.
			base.RemoveItem(index);

			OnSchemaTypeRemoved(item);
		}

		protected override void SetItem(int index, T item)
		{
			ExceptionHelper.CheckNotNull("item", item);

			T old = this[index];

			base.SetItem(index, item);

			// Handlers see a replacement as a removal of the old item followed by an addition of
			// the new one.
			OnSchemaTypeRemoved(old);
			OnSchemaTypeAdded(item);
		}

		private void OnSchemaTypeAdded(T item)
		{
			SchemaTypeAdded?.Invoke(this, item);
		}

		private void OnSchemaTypeRemoved(T item)
		{
			SchemaTypeRemoved?.Invoke(this, item);
		}

		public bool ContainsKey(string key)
		{
			return Contains(key);
		}

		/// <summary>
		/// Returns false with a null result when the key is absent; items are never null, so a
		/// present key always returns true.
		/// </summary>
		public bool TryGetValue(string key, out T result)
		{
			result = null;

			if (Contains(key))
			{
				result = this[key];
			}

			return result != null;
		}

		public T FindFirst(Predicate<T> predicate)
		{
			foreach (T type in Items)
			{
				if (predicate(type))
				{
					return type;
				}
			}

			return null;
		}

		public void Add(IEnumerable<T> collection)
		{
			foreach (T type in collection)
			{
				Add(type);
			}
		}
		public void ForEach(Action<T> action)
		{
			foreach (var item in Items)
			{
				action(item);
			}
		}

		protected override string GetKeyForItem(T item)
		{
			return item.Identity;
		}

		bool ISchemaElementDictionary<T>.Remove(string key)
		{
			return Remove(key);
		}

		T IMap<string, T>.this [string key] => this[key];
	}

	internal static class SchemaElementExtensions
	{
		/// <summary>
		/// Every element gets the same parent, and duplicate identities in the input throw
		/// ArgumentException while the dictionary is built.
		/// </summary>
		internal static SchemaElementDictionary<T> ToDictionary<T>(
			this IEnumerable<SchemaElement.Internal<T>> internals, SchemaElement parent)
			where T : SchemaElement
		{
			return new SchemaElementDictionary<T>(internals.Select(i => i.GetOuterSchemaElement(parent)));
		}

		/// <summary>
		/// The cast to R is deferred, so an internal element of another type throws
		/// InvalidCastException only when the result is enumerated.
		/// </summary>
		internal static IEnumerable<R> ToInternals<T, R>(
			this IEnumerable<T> elements)
			where T : SchemaElement
			where R : SchemaElement.InternalBase
		{
			return elements.Select(e => (R) e.InternalElement);
		}
	}
}
