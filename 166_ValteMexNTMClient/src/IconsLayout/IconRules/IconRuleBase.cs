using System;
using System.Xml.Serialization;
using ValteMex.NTM.Client.IconsLayout.Contracts;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.IconsLayout.IconRules
{
    /// <summary>
    /// An icon rule: nodes it accepts are drawn with the icon file FileName. Value is what the
    /// rule compares (a machine type or a role name). The rules are kept in the icons file as a
    /// list of this type, so every kind of rule is listed for the serializer.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(MachineTypeIconRule))]
    [XmlInclude(typeof(NodeRoleIconRule))]
    public abstract class IconRuleBase : IIconRule
    {
        protected IconRuleBase(string name)
        {
            Name = name;
        }

        [XmlIgnore]
        public string Name { get; private set; }

        public string FileName { get; set; }

        public string Value { get; set; }

        public abstract bool IsValid(NodeData nodeData);
    }
}
