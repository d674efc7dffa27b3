using System;

namespace ValteMex.Compatibility.Framework.Common
{
    /// <summary>
    /// Names the product a detector finds: its id and the other names it is installed under.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ProductAttribute : Attribute
    {
        public string Id { get; private set; }
        public string[] Names { get; private set; }

        public ProductAttribute(string id, string[] names)
        {
            Id = id;
            Names = names ?? new string[0];
        }
    }
}
