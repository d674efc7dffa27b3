/*
 * Name, type and value, all held as strings and set once through the constructor. Nothing here
 * checks or parses Value against Type.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// Class representing Orion Engine Property object
    /// </summary>
    public class EngineProperty
    {
        public string Name { get; private set; }

        public string Type { get; private set; }

        public string Value { get; private set; }

        public EngineProperty(string name, string type, string value)
        {
            Name = name;
            Type = type;
            Value = value;
        }
    }
}
