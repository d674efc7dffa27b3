using System;

namespace ValteMex.Compatibility.Framework.Common
{
    /// <summary>
    /// Reads the family, role and caller type that OrionProductDescription stores in the property
    /// bag; a missing or unknown value gives the enum's default.
    /// </summary>
    public static class ProductDescriptionExtensions
    {
        public static ProductFamily GetProductFamily(this ProductDescription description)
        {
            return GetEnum(description, "ProductFamily", ProductFamily.Unspecified);
        }

        public static ServerRole GetServerRole(this ProductDescription description)
        {
            return GetEnum(description, "ServerRole", ServerRole.Unspecified);
        }

        public static CallerType GetCallerType(this ProductDescription description)
        {
            return GetEnum(description, "CallerType", CallerType.LocalMachine);
        }

        private static T GetEnum<T>(ProductDescription description, string key, T defaultValue) where T : struct
        {
            object value;
            T result;
            if (description.PropertyBag != null && description.PropertyBag.TryGetValue(key, out value) && value != null
                && Enum.TryParse(value.ToString(), true, out result))
                return result;
            return defaultValue;
        }
    }
}
