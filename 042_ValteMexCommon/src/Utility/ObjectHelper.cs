/*
 * Deep-copies an object graph by binary-serializing it into an in-memory DynamicStream and
 * deserializing a fresh graph; every reachable object must be serializable.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;


using System.Security;
using System.Security.Permissions;
using System.Security.Cryptography;



namespace ValteMex.Common.Utility
{
    public class ObjectHelper
    {        
        public static object CreateClone(object source)
        {
            ValteMex.Common.IO.DynamicStream stream = new ValteMex.Common.IO.DynamicStream();

            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, source);
            // Rewind so Deserialize reads from the first byte written.
            stream.Position = 0;

            object result = formatter.Deserialize(stream);
            stream.Close();

            return result;
        }
    }
}
