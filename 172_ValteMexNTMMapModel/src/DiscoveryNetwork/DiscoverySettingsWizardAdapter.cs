/*
 * Carries the settings a discovery wizard collects. These are the job configuration, scheduling
 * values such as frequency, cron expression, initial wait and start date, the profile and
 * connection, and the maps that use a filter. The constructor creates a new job configuration,
 * turns IncludeBridge on and sets StartDate to the local time of construction. RunNow stays false
 * and every other member keeps its default.
 */
using System;
using System.Collections.Generic;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;

namespace ValteMex.NTM.MapModel.DiscoveryNetwork
{
    public class DiscoverySettingsWizardAdapter : IDataToModify, IInitDataForScene
    {
        public DiscoverySettingsWizardAdapter()
        {
            JobConfiguration = new ValteMex.NTM.Discovery.Models.NTMDiscoveryJobConfiguration();
            IncludeBridge = true;
            StartDate = DateTime.Now;
        }

        public ValteMex.NTM.Discovery.Models.NTMDiscoveryJobConfiguration JobConfiguration { get; set; }

        public bool RunNow { get; set; }

        public Frequency Frequency { get; set; }

        public DateTime DateModified { get; set; }

        public TimeSpan FrequencyTime { get; set; }

        public string CronExpression { get; set; }

        public TimeSpan InitialWait { get; set; }

        public DateTime StartDate { get; set; }

        public Guid ProfileId { get; set; }

        public COREConnectionDetails COREConnection { get; set; }

        public bool IncludeBridge { get; set; }

        public string ClientMapPath { get; set; }

        public List<MapData> MapsWithFilter { get; set; }
    }
}
