using System;
using System.Resources;

namespace ValteMex.NTM.Common.Helpers
{
    public static class I18nHelper
    {
        /// <summary>
        /// The localized text of an enum value: the resource named "{EnumType}_{Member}", or the
        /// member's name where the resources hold none.
        /// </summary>
        public static string GetEnumText(this Enum value, ResourceManager resourceManager)
        {
            return resourceManager.GetString(value.GetType().Name + "_" + value) ?? value.ToString();
        }
    }
}
