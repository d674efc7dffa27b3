using System;
using System.Runtime.Serialization;

namespace ValteMex.Netflow.FastBit.Contract
{
    [DataContract]
	public class FastBitSysCommandElementInfo
	{
		public FastBitSysCommandElementInfo(string name, Type type, string description)
		{
			this.Name = name;
			this.ElementType = type;
			this.Description = description;
		}

        [DataMember]
        public string Name { get; private set; }

        /// <summary>
        /// Only the full type name crosses the wire; the getter resolves it again with
        /// Type.GetType, falling back to the assemblies loaded in the current domain.
        /// </summary>
        public Type ElementType { get{ return Type.GetType(ElementTypeName) ?? FindLoadedType(ElementTypeName);}
            private set { ElementTypeName = value.FullName; }
        }
        
        [DataMember]
        public string ElementTypeName { get; private set; }

        private static Type FindLoadedType(string typeName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = assembly.GetType(typeName);
                if (type != null)
                    return type;
            }
            return null;
        }

        [DataMember]
        public string Description { get; private set; }

        public override string ToString()
        {
            return Name;
        }
	}
}
