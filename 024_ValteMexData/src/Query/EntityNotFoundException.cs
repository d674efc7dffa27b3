/*
 * Defines a parser exception that also carries an entity name and keeps it through serialization
 * under the "Entity" key.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Data.Query
{
    [Serializable]
    public class EntityNotFoundException : ParserException, ISerializable
    {
        private string entity;

        public EntityNotFoundException() { }

        /// <summary>
        /// The entity name doubles as the exception message here, besides being stored.
        /// </summary>
        public EntityNotFoundException(string entity, Exception inner)
            : base(entity, inner)
        {
            this.entity = entity;
        }

        /// <summary>
        /// The base message stays at the framework default; the name is kept only in Entity.
        /// </summary>
        public EntityNotFoundException(string entity)
        {
            Entity = entity;
        }

        public EntityNotFoundException(string entity, string message) : base(message)
        {
            Entity = entity;
        }

        protected EntityNotFoundException(
        SerializationInfo info,
        StreamingContext context)
            : base(info, context)
        {
            // Reads back the value written by GetObjectData; GetString throws when the "Entity"
            // key is absent.
            entity = info.GetString("Entity");
        }

        public string Entity { get { return entity; } set { entity = value; } }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Entity", entity);
            base.GetObjectData(info, context);
        }
    }
}
