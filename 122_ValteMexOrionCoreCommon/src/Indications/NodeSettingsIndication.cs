/*
 * Publishes one node setting change: the node id and name, and the setting's name and value. When
 * the six-argument constructor is used, it also publishes the earlier value nested under
 * PreviousProperties.
 */
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class NodeSettingsIndication : Indication
    {
        private readonly int _nodeId;
        private readonly string _nodeName;
        private readonly string _settingName;
        private readonly string _settingValue;
        private readonly string _oldSettingValue;
        private readonly bool _oldValueExists;

        /// <summary>
        /// Without an old value, _oldValueExists stays false and no PreviousProperties key is
        /// published.
        /// </summary>
        public NodeSettingsIndication(IndicationType indicationType, int nodeId, string nodeName, string settingName, string settingValue)
            : base(indicationType)
        {
            _nodeId = nodeId;
            _nodeName = nodeName;
            _settingName = settingName;
            _settingValue = settingValue;
        }

        public NodeSettingsIndication(IndicationType indicationType, int nodeId, string nodeName, string settingName, string settingValue, string oldSettingValue)
            : this(indicationType, nodeId, nodeName, settingName, settingValue)
        {
            // Set even when oldSettingValue is null, so a setting created from nothing still
            // publishes PreviousProperties with a null SettingValue.
            _oldValueExists = true;
            _oldSettingValue = oldSettingValue;
        }

        public override PropertyBag GetSourceInstanceProperties()
        {
            var properties = new PropertyBag
            {
                {"InstanceType", "Orion.NodeSettings"},
                {"NodeID", _nodeId},
                {"ObjectName", _nodeName},
                {"SettingName", _settingName},
                {"SettingValue", _settingValue}
            };

            // The nested bag holds only SettingValue, since the node and setting names are the
            // same before and after.
            if (_oldValueExists)
                properties.Add("PreviousProperties", new PropertyBag { { "SettingValue", _oldSettingValue } });

            return properties;
        }
    }
}
