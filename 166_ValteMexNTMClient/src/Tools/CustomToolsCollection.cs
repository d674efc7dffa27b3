using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;

namespace ValteMex.NTM.Client.Tools
{
    /// <summary>
    /// Collection for <see cref="CustomToolDefinition"/>. Contains all custom tools for current map
    /// </summary>
    [Serializable]
    public class CustomToolsCollection: ISerializable
    {
        [NonSerialized]
        private Dictionary<string, CustomToolDefinition> toolDefinitions;

        public CustomToolsCollection()
        {
            this.toolDefinitions = new Dictionary<string, CustomToolDefinition>();
        }

        /// <summary>
        /// Rebuilds the dictionary from the serialized entries. Only entries typed as
        /// CustomToolDefinition or JObject are taken, so any other entry in the stream is silently
        /// skipped.
        /// </summary>
        protected CustomToolsCollection(SerializationInfo info, StreamingContext context)
        {
            this.toolDefinitions = new Dictionary<string, CustomToolDefinition>();

            var customToolEnumerator = info.GetEnumerator();
            while (customToolEnumerator.MoveNext())
            {
                if ((customToolEnumerator.Current.ObjectType == typeof(CustomToolDefinition)) ||
                    (customToolEnumerator.Current.ObjectType == typeof(JObject)))
                {
                    // A JObject entry is re-parsed from its text and converted, so tools stored
                    // through Json.NET load the same as binary-serialized ones. A duplicate entry
                    // name makes Add throw.
                    if (customToolEnumerator.Current.ObjectType == typeof(JObject))
                    {
                        var toolDefinition = JObject.Parse(customToolEnumerator.Current.Value.ToString()).ToObject<CustomToolDefinition>();
                        toolDefinitions.Add(customToolEnumerator.Current.Name, toolDefinition);
                    }
                    if (customToolEnumerator.Current.ObjectType == typeof(CustomToolDefinition))
                    {
                        toolDefinitions.Add(customToolEnumerator.Current.Name, customToolEnumerator.Current.Value as CustomToolDefinition);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one entry per tool, keyed by tool name, so names must be unique within a
        /// SerializationInfo; a null dictionary writes nothing.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (this.toolDefinitions == null) return;
            foreach (var td in this.toolDefinitions)
            {
                info.AddValue(td.Key, td.Value, typeof(CustomToolDefinition));
            }
        }

        
        /// <summary>
        /// Adds new tool definition to collection
        /// </summary>
        /// <param name="definition"> New definition to add </param>
        public void Add(CustomToolDefinition definition)
        {
            if (toolDefinitions == null)
                this.toolDefinitions = new Dictionary<string, CustomToolDefinition>();
            // Adding a tool whose name already exists replaces it instead of throwing, so Add
            // doubles as update.
            if (toolDefinitions.ContainsKey(definition.Name)) // if the tool with the same name already exists - rewrite it
            {
                this.toolDefinitions[definition.Name] = definition;
                return;
            }
            this.toolDefinitions.Add(definition.Name, definition);
        }

        /// <summary>
        /// Removes tool definition from collection
        /// </summary>
        /// <param name="name"> </param>
        public void Remove(string name)
        {
            // A null dictionary is replaced with an empty one, so removing from it is a no-op that
            // leaves the collection usable.
            if (this.toolDefinitions == null) this.toolDefinitions = new Dictionary<string, CustomToolDefinition>();
            else if (this.toolDefinitions.ContainsKey(name))
            {
                this.toolDefinitions.Remove(name);
            }
        }

        /// <summary>
        /// Returns all tools in collection
        /// </summary>
        /// <returns> Collection</returns>
        public Dictionary<string,CustomToolDefinition> GetAll()
        {
            // Returns the live dictionary, not a copy, so callers' changes alter the collection.
            return this.toolDefinitions;
        }

        /// <summary>
        /// Returns definition by tool name
        /// </summary>
        /// <param name="name">Name of the tool. If name is not found throws exception.</param>
        /// <returns>Tool definition</returns>
        public CustomToolDefinition GetDefinition(string name)
        {
            // Null, empty and unknown names all throw ArgumentException instead of returning null.
            if (String.IsNullOrEmpty(name) || !toolDefinitions.ContainsKey(name))
                throw new ArgumentException("no such tool");

            return this.toolDefinitions[name];
        }
        
        /// <summary>
        /// Removes all tool definitions from collection
        /// </summary>
        public void Clear()
        {
            if (this.toolDefinitions == null)
            {
                this.toolDefinitions = new Dictionary<string, CustomToolDefinition>();
                return;
            }

            this.toolDefinitions.Clear();
        }      
    }
}
