using System;
using System.Collections;
using System.Collections.Generic;

using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>
    /// Represents a collection of <see cref="IFeature"/>.
    /// </summary>
    internal class DeserializedFeatureCollection : IFeaturesCollection
    {
        #region Constructors

        /// <summary>
        /// Keeps insertion order, which is the order features are written to the binary record.
        /// </summary>
        private readonly List<IFeature> features = new List<IFeature>();
        private readonly object syncRoot = new object();

        #endregion Constructors

        

        #region ICollection members

        /// <summary>
        /// Returns an enumerator that can iterate through the collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> that can be used to iterate 
        /// through the collection.
        /// </returns>
        public IEnumerator GetEnumerator()
        {
            return this.features.GetEnumerator();
        }

        // Not thread-safe (yet)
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
            if (array.Rank > 1 || index >= array.Length || array.Length - index < this.features.Count)
            {
                throw new ArgumentException();
            }

            for (int i = 0; i < this.features.Count; i++)
            {
                //since the array passed in is one-based we must fix the index MCS:111680
                array.SetValue(this.features[i], index + i + 1);
            }
        }

        /// <summary>
        /// Gets the number of elements in the collection.
        /// </summary>
        /// <value></value>
        /// <returns>The number of elements in the collection. </returns>
        public int Count
        {
            get { return this.features.Count; }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the collection.
        /// </summary>
        /// <value></value>
        /// <returns>An object that can be used to synchronize access to the collection.</returns>
        public object SyncRoot
        {
            get { return this.syncRoot; }
        }

        /// <summary>
        /// Gets a value indicating whether access to the collection is synchronized (thread safe).
        /// </summary>
        /// <value></value>
        /// <returns>true if access to the collection is synchronized (thread safe); otherwise, false.</returns>
        public bool IsSynchronized { get { return false; } }

        /// <summary>
        /// Indicates whether or not the features are contained in the collection
        /// given its name.
        /// </summary>
        /// <param name="name">The name of the feature</param>
        /// <returns><b>true</b> if the feature is contained in the collection; otherwise <b>false</b></returns>
        public bool Contains(string name)
        {
            // Name matching is case-sensitive here and in the lookup methods, but Remove matches
            // names ignoring case.
            foreach (IFeature feature in this.features)
            {
                if (feature.Name == name)
                    return true;
            }

            return false;
        }
        #endregion ICollection members

        #region IFeaturesCollection members

        /// <summary>
        /// Gets a feature at the specified index location.
        /// </summary>
        /// <param name="index">The array-index location of the feature.</param>
        /// <returns>The feature at the index location.</returns>
        IFeature IFeaturesCollection.this[int index]
        {
            get
            {
                return this.features[index];
            }
        }

        /// <summary>
        /// Gets a feature by the specific name.
        /// </summary>
        /// <param name="name">The name of the feature to be retrieved.</param>
        /// <returns>The feature with the specified name.</returns>
        IFeature IFeaturesCollection.this[string name]
        {
            // Returns the first feature with an exactly matching name and throws
            // KeyNotFoundException when none matches; use TryGet to avoid the exception.
            get
            {
                foreach (IFeature feature in this.features)
                {
                    if (feature.Name == name)
                        return feature;
                }

                throw new KeyNotFoundException("Feature with name " + name +
                                               " does not exist in the license.");
            }
        }

        // the same as the indexed property but non-throwing
        /// <summary>
        /// Tries to retrieve a feature given its name.
        /// </summary>
        /// <param name="name">The name to search within the collection</param>
        /// <param name="feature">(out) The feature if it was found; otherwise <b>null</b>.</param>
        /// <returns>
        /// <b>true</b> if the feature was found; otherwise <b>false</b>.
        /// </returns>
        public bool TryGet(string name, out IFeature feature)
        {
            // The out value is null whenever false is returned.
            feature = null;
            foreach (IFeature t in this.features)
            {
                if (t.Name == name)
                {
                    feature = t;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes only the first case-insensitive match; an unknown name is ignored. The break
        /// stops enumeration right after the list is changed.
        /// </summary>
        public void Remove(string featureName)
        {
            foreach (IFeature feature in this.features)
            {
                if (String.Compare(feature.Name, featureName, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    this.features.Remove(feature);
                    break;
                }
            }
        }

        #endregion IFeaturesCollection members

        #region Internal / Private methods
        //Extend the interface with the support of adding features

        /// <summary>
        /// Method for adding new <see cref="IFeature"/>.
        /// </summary>
        /// <param name="feature">New <see cref="IFeature"/>.</param>
        public void Add(IFeature feature)
        {
            // Duplicate names are not rejected; lookups then return the first one added.
            this.features.Add(feature);
        }

        /// <summary>
        /// Serializes the collection into an array.
        /// </summary>
        public IFeature[] ToArray()
        {
            return this.features.ToArray();
        }

        #endregion Internal / Private methods
    }
}
