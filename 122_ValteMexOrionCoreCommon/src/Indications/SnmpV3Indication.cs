/*
 * Reports changed properties of an Orion.SNMPv3Credentials instance as an indication, keeping only
 * values that differ between the current and previous property bags. GetSourceInstanceProperties
 * fixes the instance type, node id and URI, then asks GetChangedPropNames for the differing keys.
 * It narrows both bags with FilterProps, merges the current values in, and nests the previous
 * values under PreviousProperties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class SnmpV3Indication : Indication
    {
        private readonly string nodeId;
        private readonly string uri;
        private readonly ValteMex.InformationService.Contract2.PropertyBag currentProps;
        private readonly ValteMex.InformationService.Contract2.PropertyBag previousProps;
        private const string InstanceType = "Orion.SNMPv3Credentials";


        public SnmpV3Indication(IndicationType indicationType, string nodeId, string uri, ValteMex.InformationService.Contract2.PropertyBag currentProps, ValteMex.InformationService.Contract2.PropertyBag previousProps) : base(indicationType)
        {
            this.nodeId = nodeId;
            this.uri = uri;
            this.currentProps = currentProps;
            this.previousProps = previousProps;
        }

        public override ValteMex.InformationService.Contract2.PropertyBag GetSourceInstanceProperties()
        {
            ValteMex.InformationService.Contract2.PropertyBag sourceProps = new ValteMex.InformationService.Contract2.PropertyBag
            {
                [IndicationConstants.InstanceType] = InstanceType,
                ["NodeID"] = nodeId,
                ["Uri"] = uri
            };

            var propsNamesToInsert = GetChangedPropNames(currentProps, previousProps);
            ValteMex.InformationService.Contract2.PropertyBag filteredCurrentProps = FilterProps(currentProps, propsNamesToInsert);
            ValteMex.InformationService.Contract2.PropertyBag filteredPreviousProps = FilterProps(previousProps, propsNamesToInsert);

            foreach (var bagItem in filteredCurrentProps)
            {
                // Indexer assignment overwrites, so a changed key named NodeID or Uri replaces the
                // value set above.
                sourceProps[bagItem.Key] = bagItem.Value;
            }

            sourceProps["PreviousProperties"] = filteredPreviousProps;

            return sourceProps;
        }

        private List<string> GetChangedPropNames(ValteMex.InformationService.Contract2.PropertyBag currentProps, ValteMex.InformationService.Contract2.PropertyBag previousProps)
        {
            // Only keys present in both bags count, and they are compared with static Equals, so
            // two nulls match. Example: current {A=1,B=2,C=3} and previous {A=1,B=5,D=4} give [B];
            // C and D are dropped because each appears in only one bag.
            return currentProps.Keys
                .Intersect(previousProps.Keys)
                .Where(key => !Equals(currentProps[key], previousProps[key]))
                .ToList();
        }

        public override ValteMex.InformationService.Contract2.PropertyBag GetIndicationProperties()
        {
            var indicationProps = base.GetIndicationProperties();
            // Adds the same instance type string that the source properties carry.
            indicationProps["SourceInstanceType"] = InstanceType;
            return indicationProps;
        }

        private ValteMex.InformationService.Contract2.PropertyBag FilterProps(ValteMex.InformationService.Contract2.PropertyBag original, IEnumerable<string> keep)
        {
            // Copies into a new bag and leaves the original untouched. With the example above, the
            // current bag becomes {B=2} and the previous bag becomes {B=5}.
            return new ValteMex.InformationService.Contract2.PropertyBag(original
                .Where(item => keep.Contains(item.Key))
                .ToDictionary(item => item.Key, item => item.Value));
        }
    }
}
