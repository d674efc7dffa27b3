/*
 * A volume indication whose properties combine fixed volume keys with extras the caller adds.
 * Callers may add extra indication and source-instance properties before the bags are read. Each
 * Get method applies its matching extras last, so an extra overrides a fixed key of the same name.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.Indications
{
	public sealed class VolumeIndication : Indication
	{
		private readonly Volume _volume;
		private readonly string _origin;
		private IDictionary<string, object> _indicationProperties;
		private IDictionary<string, object> _sourceInstanceProperties;

		/// <summary>
		/// Uses the default node origin when none is given.
		/// </summary>
		public VolumeIndication(IndicationType indicationType, Volume volume) : this(indicationType, volume, NodeIndication.DEFAULT_ORIGIN) { }

		public VolumeIndication(IndicationType indicationType, Volume volume, string origin) : base(indicationType)
		{
			// A null or empty origin is rejected, so Origin is always written into the indication
			// properties.
			if (String.IsNullOrEmpty(origin)) throw new ArgumentException("origin is not valid");

			this._volume = volume;
			this._origin = origin;
		}

		public void AddIndicationProperty(string key, object value)
		{
			// Created on first use; adding the same key again replaces its earlier value.
			if (_indicationProperties == null)
				_indicationProperties = new Dictionary<string, object>();

			_indicationProperties[key] = value;
		}

		public void AddSourceInstanceProperty(string key, object value)
		{
			if (_sourceInstanceProperties == null)
				_sourceInstanceProperties = new Dictionary<string, object>();

			_sourceInstanceProperties[key] = value;
		}

		public override PropertyBag GetSourceInstanceProperties()
		{
			// Extras are applied after these fixed keys. For example,
			// AddSourceInstanceProperty("InstanceType", x) replaces Orion.Volumes.
			var result = new PropertyBag
			                 {
			                     {"InstanceType", "Orion.Volumes"},
			                     {"NodeID", _volume.NodeID},
			                     {"VolumeID", _volume.VolumeId}
			                 };

			// Apply sourceInstance additional properties
			if (_sourceInstanceProperties != null)
				foreach (KeyValuePair<string, object> pair in _sourceInstanceProperties)
					result[pair.Key] = pair.Value;

			return result;
		}

		public override PropertyBag GetIndicationProperties()
		{
			var result = base.GetIndicationProperties();

            IndicationType indicationType = this.indicationType;

            // For create, modify and delete types, SourceInstanceType is set to Orion.Volumes;
            // other types leave it out.
            switch (indicationType)
            {
                case Indications.IndicationType.System_InstanceCreated:
                case Indications.IndicationType.System_InstanceModified:
                case Indications.IndicationType.System_InstanceDeleted:
                    result["SourceInstanceType"] = "Orion.Volumes";
                    break;
            }

			// apply origin if exist
			if (!String.IsNullOrEmpty(_origin))
				result["Origin"] = _origin;

			// Apply indication additional properties
			if (_indicationProperties != null)
				foreach (KeyValuePair<string, object> pair in _indicationProperties)
					result[pair.Key] = pair.Value;

			// Extras were applied after Origin, so AddIndicationProperty("Origin", ...) overrides
			// the origin given to the constructor.
			return result;
		}
	}
}
