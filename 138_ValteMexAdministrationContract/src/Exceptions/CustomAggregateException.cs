/*
 * Exception that carries a dictionary of per-server messages alongside the usual message and inner
 * exception. The dictionary goes through runtime serialization as a single JSON string, so
 * GetObjectData and the protected constructor must use the same key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Newtonsoft.Json;

namespace ValteMex.Administration.Contract.Exceptions
{
    [Serializable]
    public class CustomAggregateException : Exception
    {
        public CustomAggregateException()
        {
        }

        public CustomAggregateException(string message) : base(message)
        {
        }

        public CustomAggregateException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected CustomAggregateException(SerializationInfo info,StreamingContext context) : base(info, context)
        {
            // A null dictionary round-trips as the JSON text null.
            var json = (string) info.GetValue("ServersExceptions", typeof(string));
            ServersExceptions = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            var json = JsonConvert.SerializeObject(ServersExceptions);
            // Entries are looked up by name, so it does not matter whether this value is added
            // before or after the base call.
            info.AddValue("ServersExceptions", json);
            base.GetObjectData(info, context);
        }

        public Dictionary<string, string> ServersExceptions { get; set; }
    }
}
