using System;
using System.ComponentModel;
using ValteMex.Internationalization.Annotations;

namespace ValteMex.Internationalization
{
    /// <summary>
    /// Replaces the fixed description with a resource lookup, keeping the key as the base
    /// DescriptionValue so KeyPrefix can return it.
    /// </summary>
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly Type resourceT;

        /// <summary>
        /// A String Resource lookup key that indexes the Description value.
        /// </summary>
        /// <see cref="Description"/>
        [NotNull]
        public string KeyPrefix => DescriptionValue;

        internal Type ResourceT => resourceT;

        /// <summary>
        /// The base receives an empty string for a null name only so construction reaches the
        /// checks below, which then reject it.
        /// </summary>
        public LocalizedDescriptionAttribute([NotNull] Type resourceType, [NotNull] string resourceName)
            : base(resourceName ?? string.Empty)
        {
            if (resourceType == null)
            {
                throw new NullReferenceException(nameof(resourceType));
            }

            if (string.IsNullOrEmpty(resourceName))
            {
                throw new ArgumentOutOfRangeException(nameof(resourceName), "resourceName must be the keyname of a value within the related ResourceManager.");
            }

            this.resourceT = resourceType;
        }

        /// <summary>
        /// Lookup and return the description based on the ResourceManager related to the type provided to the constructor logic.
        /// </summary>
        /// <returns>
        /// A globalized (localized) string on success. Null if the resource string of that name could not be found.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// Thrown when the ResourceT doesn't meet prerequisites for resource name translation.
        /// </exception>
        [CanBeNull]
        public override string Description
        {
            get
            {
                // The cache entry for a plain resource type has an empty prefix, so the
                // description key is used unchanged.
                ResMgrTypeCache.ResMgrTypeCahceEntry usingResMgr = ResMgrTypeCache.FetchByResourceT(this.resourceT);
                // Returns null when the key is absent in the resource file; a null Culture
                // function result falls back to the current UI culture.
                return usingResMgr.resMgr.GetString(DescriptionValue, usingResMgr.resGetCulture());
            }
        }
    }
}
