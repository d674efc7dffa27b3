/*
 * Resolves, per type, the ResourceManager, key prefix and culture getter used to look up localized
 * strings, and caches them so reflection runs once per type. FetchByResourceT treats the type
 * itself as the resources class with an empty prefix, while FetchByRelationship reads the
 * LocalizedByResourceAttribute on the type and uses its resource type and prefix. Both share one
 * dictionary keyed by the type passed in, so whichever path caches a type first decides its entry.
 * Reads take no lock, Commit replaces the whole dictionary under a lock, and Validate runs on
 * every fetch.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Resources;
using ValteMex.Internationalization.Annotations;

namespace ValteMex.Internationalization
{
    internal static class ResMgrTypeCache
    {
        public class ResMgrTypeCahceEntry
        {
            public string resPrefix;
            public ResourceManager resMgr;
            public Func<CultureInfo> resGetCulture;
        }

        /// <summary>
        /// Not readonly because Commit swaps in a new copy instead of mutating it, so an unlocked
        /// TryGetValue never sees a dictionary mid-change.
        /// </summary>
        private static Dictionary<Type, ResMgrTypeCahceEntry> _seen = new Dictionary<Type, ResMgrTypeCahceEntry>();
        private static readonly object _gate = new object();

        [NotNull]
        internal static ResMgrTypeCahceEntry FetchByResourceT([NotNull] Type resourceT)
        {
            ResMgrTypeCahceEntry entry;
            if (!_seen.TryGetValue(resourceT, out entry))
            {
                entry = Commit(resourceT, new ResMgrTypeCahceEntry()
                                          {
                                              resPrefix = string.Empty,
                                              resMgr = GetResMgr(resourceT),
                                              resGetCulture = GetCultureFn(resourceT)
                                          });
            }

            Validate(entry, resourceT);
            return entry;
        }

        [NotNull]
        internal static ResMgrTypeCahceEntry FetchByRelationship([NotNull] Type input)
        {
            ResMgrTypeCahceEntry entry;
            if (!_seen.TryGetValue(input, out entry))
            {
                // Only an attribute declared on the type itself counts, since inherit is false.
                object[] attribsClass = input.GetCustomAttributes(typeof(LocalizedByResourceAttribute), false);
                LocalizedByResourceAttribute attrib = (attribsClass.Length < 1 ? null : attribsClass[0]) as LocalizedByResourceAttribute;
                // A missing attribute is cached as null, so later calls skip reflection and go
                // straight to Validate's error.
                entry = Commit(
                    input,
                    (attrib == null)
                        ? null
                        : new ResMgrTypeCahceEntry()
                          {
                              resPrefix = attrib.KeyPrefix,
                              resMgr = GetResMgr(attrib.ResourceT),
                              resGetCulture = GetCultureFn(attrib.ResourceT)
                          }
                );
            }

            Validate(entry, input);
            return entry;
        }

        private static void Validate(ResMgrTypeCahceEntry entry, Type t)
        {
            if (entry == null)
            {
                throw new InvalidOperationException($"Type '{t.FullName}' requires a LocalizedByResourceAttribute attribute.");
            }

            if (entry.resMgr == null)
            {
                throw new InvalidOperationException($@"Type '{t.FullName}' requires property 'ResourceManager' to be of type 'ResourceManager'.");
            }
        }

        private static ResMgrTypeCahceEntry Commit(Type input, ResMgrTypeCahceEntry entry)
        {
            lock (_gate)
            {
                ResMgrTypeCahceEntry existing;
                // Two threads may both miss and build entries; this re-check under the lock keeps
                // the first one committed and returns it to both callers.
                if (_seen.TryGetValue(input, out existing))
                {
                    return existing;
                }

                _seen = new Dictionary<Type, ResMgrTypeCahceEntry>(_seen) {[input] = entry};

                return entry;
            }
        }

        private static Func<CultureInfo> GetCultureFn(Type resourceT)
        {
            PropertyInfo cultureProp = resourceT.GetProperty("Culture", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
            if (cultureProp == null)
            {
                // With no Culture property, a null culture makes ResourceManager.GetString fall
                // back to the current UI culture.
                return () => null;
            }

            // Compiles a read of the static Culture property, so each call sees its value at that
            // moment; TypeAs turns a value that is not a CultureInfo into null.
            MemberExpression getValueEx = Expression.Property(null, cultureProp);
            UnaryExpression typeEx = Expression.TypeAs(getValueEx, typeof(CultureInfo));
            return Expression.Lambda<Func<CultureInfo>>(typeEx).Compile();
        }

        private static ResourceManager GetResMgr(Type resourceT)
        {
            PropertyInfo rmProp = resourceT.GetProperty("ResourceManager", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
            // The manager is read once here and then kept in the cache, so this property is not
            // read again for this type.
            return rmProp == null ? null : (ResourceManager)rmProp.GetValue(null, null);
        }
    }
}
