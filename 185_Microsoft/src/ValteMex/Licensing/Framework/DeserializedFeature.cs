/*
 * Holds license features read back from the binary license format: a plain name/value feature type
 * and a list-backed collection that implements both the non-generic collection contract and lookup
 * by name. Lookups scan the list in insertion order with case-sensitive ordinal string equality,
 * so when names repeat the first feature added wins. The collection reports itself as not
 * synchronized, so callers that share it across threads must lock on SyncRoot themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Licensing.Framework.Interfaces;
using System.Collections;

namespace ValteMex.Licensing.Framework
{
	/// <summary>
	/// Deserialized license features provide all functionality that the LicenseFeature.
	/// </summary>
	class DeserializedFeature : IFeature
	{
		/// <summary>
		/// Feature's name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Value of a feature.
		/// </summary>
		public ulong FeatureValue { get; set; }
	}

	/// <summary>
	/// Feature initializer.
	/// </summary>
	class DeserializedFeatureCollection : IFeaturesCollection
	{
		private readonly List<IFeature> features = new List<IFeature>();
		private readonly object syncRoot = new object();

		#region IEnumerable Members
		public IEnumerator GetEnumerator()
		{
			return features.GetEnumerator();
		}
		#endregion

		#region ICollection Members
		public void CopyTo(Array array, int index)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}

			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index");
			}

			// Multidimensional arrays and targets that are too short are rejected before anything
			// is copied; e.g. array length 5, index 3 and 3 features gives 5 - 3 = 2 < 3, which
			// throws. An index at or past the end also throws, even for an empty collection.
			if ((array.Rank > 1) || (index >= array.Length) || ((array.Length - index) < features.Count))
			{
				throw new ArgumentException();
			}

			for (int i = 0; i < features.Count; i++)
			{
				array.SetValue(features[i], index + i);
			}
		}

		public int Count
		{
			get
			{
				return features.Count;
			}
		}

		public object SyncRoot
		{
			get
			{
				return syncRoot;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}
		#endregion
		#region IFeaturesCollection members
		public bool Contains(string name)
		{
			foreach (IFeature feature in features)
			{
				if (feature.Name == name)
				{
					return true;
				}
			}
			return false;
		}

		IFeature IFeaturesCollection.this[int index]
		{
			get
			{
				return features[index];
			}
		}

		IFeature IFeaturesCollection.this[string name]
		{
			get
			{
				foreach (IFeature feature in features)
				{
					if (feature.Name == name)
					{
						return feature;
					}
				}
				// Unlike Contains and TryGet, a missing name here throws instead of reporting
				// false.
				throw new KeyNotFoundException("Feature with name " + name + " does not exist in the license.");
			}
		}

		public bool TryGet(string name, out IFeature feature)
		{
			feature = null;

			foreach (IFeature feat in features)
			{
				if (feat.Name == name)
				{
					feature = feat;
					return true;
				}
			}

			return false;
		}

		public void Add(IFeature feature)
		{
			features.Add(feature);
		}

		public IFeature[] ToArray()
		{
			return features.ToArray();
		}
		#endregion
	}
}
