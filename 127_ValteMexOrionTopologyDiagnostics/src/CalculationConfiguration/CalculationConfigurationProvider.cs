/*
 * Reads the calculation configuration XML from the topology settings singleton, deserializes it
 * with XmlSerializer, and returns the interface type codes that the calculation helper allows, as
 * a read-only collection.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.NTM.Topology.Calculation;
using ValteMex.Topology.Common;
using CalculationConfigurationModel = ValteMex.NTM.Topology.Calculation.Models.CalculationConfiguration;

namespace ValteMex.Orion.TopologyDiagnostics.CalculationConfiguration
{
    public class CalculationConfigurationProvider : ICalculationConfigurationProvider
    {
        public IReadOnlyCollection<int> GetAllowedInterfaceTypes()
        {
            CalculationConfigurationModel configurationData;

            // The XML is parsed again on every call and nothing is cached, so a settings change
            // shows up on the next call, and malformed XML makes Deserialize throw.
            using (TextReader txt = new StringReader(TopologySettings.Instance.CalculationConfiguration))
            {
                var serializer = new XmlSerializer(typeof(CalculationConfigurationModel));

                configurationData = (CalculationConfigurationModel)serializer.Deserialize(txt);
            }

            return CalculationHelper.GetAlowedInterfaceTypes(configurationData).AsReadOnlyIfNeeded();
        }
    }
}
