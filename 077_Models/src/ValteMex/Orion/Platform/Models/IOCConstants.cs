/*
 * Exposes the fixed key string "IOC_Container" through a static read-only property.
 */
namespace ValteMex.Orion.Platform.Models {
    public class IOCConstants {
        public static string ApplicationKey { get { return "IOC_Container"; } }
    }
}
