/*
 * Reports the database schema, flow storage schema and product version this build requires, as
 * constants returned by read-only properties.
 */
using System;
using ValteMex.Netflow.Common.Interfaces;

namespace ValteMex.Netflow.Common
{
    public class RequiredVersionInfo : IRequiredVersionInfo
    {
        public RequiredVersionInfo()
        {
            this.NtaVersion = new Version(2023, 2, 1);
        }

        public int OrionDBSchemaVersion => 23020001;

        public int FlowStorageSchemaVersion => 23020001;

        public Version NtaVersion { get; }

        public int NtaIntegerVersion => 23020001;
    }
}
