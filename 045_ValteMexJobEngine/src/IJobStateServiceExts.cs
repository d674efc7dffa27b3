using System.IO; 
using System.Xml.Serialization;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// Job state sevice extensions.
    /// </summary>
    public static class IJobStateServiceExts
    {
        /// <summary>
        /// Retrieves the state service object.
        /// </summary>
        /// <typeparam name="T">The type of the object that should be returned by the service.</typeparam>
        /// <param name="service">The service to use for retrieving the object.</param>
        /// <param name="defaultValue">The default value which will be returned when service can't retrieve the actual state.</param>
        /// <returns>The state object</returns>
        public static T Get<T>(this IJobStateService service, T defaultValue)
        {
            // A null stream from OpenRead means no saved state and gives back the default; the
            // using block accepts null.
            using (Stream s = service.OpenRead())
            {
                if (s == null)
                {
                    return defaultValue;
                }

                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // Throws if the stored XML does not match T, so changing the state type breaks
                // reading older state.
                return (T)serializer.Deserialize(s);
            }
        }

        /// <summary>
        /// Saves the state object.
        /// </summary>
        /// <typeparam name="T">The type of the object that should be saved by service.</typeparam>
        /// <param name="service">The service to use for object saving.</param>
        /// <param name="value">The object</param>
        public static void Set<T>(this IJobStateService service, T value)
        {
            // Whatever OpenWrite returns is overwritten with the full serialized value and closed
            // when the block ends.
            using (Stream s = service.OpenWrite())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(s, value);
            }
        }
    }

    
}
