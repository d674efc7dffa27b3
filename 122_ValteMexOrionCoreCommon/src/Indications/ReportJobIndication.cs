/*
 * Describes a report job event in one of three ways: by ID and name only, by a new and old
 * ReportJobConfiguration reduced to Description, Name and Enabled, or by ready-made current and
 * original bags checked for a usable ReportJobID and Name. The two richer constructors end in
 * CheckProperties, which lists the keys that changed for Updated indications.
 * GetSourceInstanceProperties adds those changes and their old values to the identity keys.
 */
using System;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class ReportJobIndication : Indication
    {
        private readonly int _id;
        private readonly string _name;

        public PropertyBag ReportJobProperties { get; private set; }

        public PropertyBag OldReportJobProperties { get; private set; }

        public PropertyBag ChangedProperties { get; private set; }

        public ReportJobIndication(IndicationType indicationType, int id, string name)
            : base(indicationType)
        {
            _id = id;
            _name = name;
        }

        public ReportJobIndication(IndicationType indicationType, ReportJobConfiguration reportJob, ReportJobConfiguration oldReportJob)
            : base(indicationType)
        {
            // oldReportJob is read directly, so it must be non-null.
            _id = reportJob.ReportJobID;
            _name = reportJob.Name;
            ReportJobProperties = GetReportJobProperties(reportJob);
            OldReportJobProperties = GetReportJobProperties(oldReportJob);
            ChangedProperties = CheckProperties();
        }

        public ReportJobIndication(IndicationType indicationType, PropertyBag currentProperties, PropertyBag originProperties)
            : base(indicationType)
        {
            // currentProperties must be non-null; a missing key is rejected before any value is
            // read.
            if (!currentProperties.ContainsKey("ReportJobID") || !currentProperties.ContainsKey("Name"))
            {
                throw new ArgumentException("currentProperties should contain 'ReportJobID' and 'Name' keys");
            }

            // The value is parsed from its string form, so both 42 and "42" give an ID of 42; null
            // or non-numeric values are rejected.
            if (currentProperties["ReportJobID"] == null || !int.TryParse(currentProperties["ReportJobID"].ToString(), out _id))
            {
                throw new ArgumentException("currentProperties should contain invalid 'ReportJobID' value");
            }

            if (currentProperties["Name"] == null)
            {
                throw new ArgumentException("currentProperties should contain invalid 'Name' value");
            }

            // The cast throws InvalidCastException if Name holds a non-string value.
            _name = (string)currentProperties["Name"];
            ReportJobProperties = currentProperties;
            // originProperties may be null, in which case every current key counts as changed for
            // Updated.
            OldReportJobProperties = originProperties;
            ChangedProperties = CheckProperties();
        }

        private PropertyBag GetReportJobProperties(ReportJobConfiguration job)
        {
            PropertyBag properties = new PropertyBag();

            properties.Add("Description", job.Description);
            properties.Add("Name", job.Name);
            properties.Add("Enabled", job.Enabled);

            return properties;
        }

        /// <summary>
        /// Only keys of the current bag are checked. A key counts as changed when the original bag
        /// is null, lacks it, or holds a value that differs by Equals. Types other than Updated get
        /// an empty bag.
        /// </summary>
        private PropertyBag CheckProperties()
        {
            PropertyBag result = new PropertyBag();

            if (indicationType == Indications.IndicationType.Updated && ReportJobProperties != null)
            {
                foreach (var property in ReportJobProperties)
                {
                    if (OldReportJobProperties == null || !OldReportJobProperties.ContainsKey(property.Key)
                        || (property.Value == null && OldReportJobProperties[property.Key] != null)
                        || (property.Value != null && !property.Value.Equals(OldReportJobProperties[property.Key])))
                    {
                        result.Add(property.Key, property.Value);
                    }
                }
            }

            return result;
        }

        public override PropertyBag GetSourceInstanceProperties()
        {
            PropertyBag basicProperties = new PropertyBag();

            basicProperties.Add("InstanceType", "Orion.ReportJobs");
            basicProperties.Add("ReportJobID", _id);
            basicProperties.Add("Name", _name);

            PropertyBag properties = basicProperties;

            // Null only after the ID-and-name constructor; then just the three identity keys are
            // returned.
            if (ChangedProperties == null)
            {
                return properties;
            }

            PropertyBag previousProperties = new PropertyBag();

            // set the real change
            foreach (var property in ChangedProperties)
            {
                // get current properties
                if (!properties.ContainsKey(property.Key))
                {
                    properties.Add(property.Key, property.Value);
                }

                // get prevoiuse properties
                if (OldReportJobProperties == null)
                {
                    previousProperties.Add(property.Key, null);
                }
                else
                {
                    previousProperties.Add(property.Key, OldReportJobProperties.ContainsKey(property.Key) ? OldReportJobProperties[property.Key] : null);
                }
            }

            properties.Add("PreviousProperties", previousProperties);

            return properties;
        }
    }
}
