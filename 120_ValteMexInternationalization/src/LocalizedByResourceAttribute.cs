using System;
using ValteMex.Internationalization.Annotations;

namespace ValteMex.Internationalization
{
    /// <summary>
    /// This attribute can be placed on enums and similar states so that when localizations occur, they can
    /// return the localized strings based on a ResourceManager lookup. This avoids the inclusion of multiple
    /// version of what should by rights be a static attribute.
    /// </summary>
    /// <example>
    /// <code>
    /// [LocalizedByResource(typeof(Resources.Strings), "foo.bar.title.1234")]
    /// public enum OrderStateClosedENUM
    /// {
    ///     [Localized] UndefinedOrder,
    ///     [Localized] OpenOrder,
    ///     [Localized] CompleteOrder
    ///     // ...
    /// }
    /// </code>
    /// </example>
    /// <seealso cref="LocalizedDescriptionAttribute"/>
    /// <seealso cref="LocalizedDisplayNameAttribute"/>
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false)]
    public class LocalizedByResourceAttribute : Attribute
    {
        /// <summary>
        /// <see cref="KeyPrefix"/> and the <see cref="Localized"/> attribute tag name are separated by
        /// this separator. For instance, given the example below, <see cref="KeyPrefix"/> will be
        /// combined with <see cref="Localized"/> to yield a resource lookup key of
        /// <c>foo.bar.title.1234_UndefinedOrder</c> for the enum value <see cref="OrderState.UndefinedOrder"/>.
        /// </summary>
        /// <example>
        /// <code>
        /// [LocalizedByResource(typeof(Resources.Strings), "foo.bar.title.1234")]
        /// private enum OrderState
        /// {
        ///     [Localized] UndefinedOrder,
        ///     [Localized] OpenOrder,
        ///     [Localized] CompleteOrder
        /// }
        /// </code>
        /// </example>
        public const string PrefixSuffix = "_";

        [NotNull]
        private readonly Type _resourceT;
        [NotNull]
        private readonly string _prefix;

        /// <summary>
        /// A prefix used in conjunction with the <see cref="LocalizedAttribute"/> to obtain localized versions of the
        /// tagged enum values.
        /// </summary>
        /// <seealso cref="PrefixSuffix"/>
        [NotNull]
        public string KeyPrefix => _prefix;

        /// <summary>
        /// Read by the resource manager cache to find the static ResourceManager and Culture
        /// properties.
        /// </summary>
        internal Type ResourceT => _resourceT;

        /// <summary>
        /// This attribute can be placed on enums and similar states so that when localizations occur, they can
        /// return the localized strings based on a ResourceManager lookup. This avoids the inclusion of multiple
        /// version of what should by rights be a static attribute.
        /// </summary>
        /// <example>
        /// <code>
        /// [LocalizedByResource(typeof(Resources.Strings), "foo.bar.title.1234")]
        /// public enum OrderStateClosedENUM
        /// {
        ///     [Localized] UndefinedOrder,
        ///     [Localized] OpenOrder,
        ///     [Localized] CompleteOrder,
        ///     // ...
        /// }
        /// </code>
        /// </example>
        /// <param name="resourceType">
        /// The type containing a property named <c>ResourceManager</c> of type <see cref="System.Resources.ResourceManager"/>;
        /// and a static constructor pertinent to resource changes.
        /// </param>
        /// <param name="keyPrefix">
        /// Used as a prefix on part of a ResourceManager lookup; where the resource lookup key is derived as
        /// <c>[prefix]_[enum name as bound in code]</c>. The prefix part is what is given here.
        /// </param>
        /// <seealso cref="LocalizedAttribute"/>
        public LocalizedByResourceAttribute([NotNull] Type resourceType, [NotNull] string keyPrefix)
        {
            // Checked at construction so a bad attribute fails when reflection first instantiates
            // it rather than at lookup time.
            if (resourceType == null)
            {
                throw new ArgumentNullException(nameof(resourceType));
            }

            // An empty prefix would produce keys starting with the separator alone, so both null
            // and empty are rejected.
            if (string.IsNullOrEmpty(keyPrefix))
            {
                throw new ArgumentOutOfRangeException(nameof(keyPrefix));
            }

            // Both fields are fixed after construction; the cache stores the prefix and resource
            // manager derived from them per decorated type.
            _resourceT = resourceType;
            _prefix = keyPrefix;
        }

        /// <summary>
        /// Attempt to return the string defined by the existing LocalizedEnum attribute; but expand it in the context
        /// of the ResourceManager lookup that might be encoded in the static type variables.
        /// </summary>
        /// <param name="relatedT">
        /// The type with attribute set that we are trying to resolve names with.
        /// </param>
        /// <param name="suffix">
        /// This is the hidden suffix that is placed on the Localized attribute. It is the key that allows us to find
        /// name translations in the resource file.
        /// </param>
        /// <returns>
        /// The derived name on successful execution. Throws InvalidOperationExceptions if there is a problem.
        /// </returns>
        [CanBeNull]
        internal static string GetString([NotNull] Type relatedT, [NotNull] string suffix)
        {
            // An enum value cast from an undefined number has no name, so the caller's suffix
            // arrives empty; rejecting it here stops a lookup of a key that ends in a bare
            // underscore.
            if (string.IsNullOrEmpty(suffix))
            {
                throw new ArgumentOutOfRangeException(nameof(suffix), "Suffix value must not be null or empty. Did you cast to an enum using an invalid value?");
            }

            // Throws InvalidOperationException when relatedT carries no
            // LocalizedByResourceAttribute or its resource type lacks a static ResourceManager
            // property.
            ResMgrTypeCache.ResMgrTypeCahceEntry usingResMgr = ResMgrTypeCache.FetchByRelationship(relatedT);
            // The key is the attribute's prefix, an underscore, then the suffix; for prefix
            // "foo.bar.title.1234" and suffix "OpenOrder" that gives
            // "foo.bar.title.1234_OpenOrder". A missing key yields null from the ResourceManager
            // rather than an exception.
            return usingResMgr.resMgr.GetString($"{usingResMgr.resPrefix}_{suffix}", usingResMgr.resGetCulture());
        }
    }
}
