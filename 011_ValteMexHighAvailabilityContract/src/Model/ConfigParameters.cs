/*
 * Base for plugin settings; As<T> casts and returns null instead of throwing when the instance is
 * not a T.
 */
namespace ValteMex.HighAvailability.Contract.Model
{
    [System.Serializable]
    abstract public class ConfigParameters
    {
        public T As<T>() where T : ConfigParameters
        {
            return this as T;
        }
    }
}
