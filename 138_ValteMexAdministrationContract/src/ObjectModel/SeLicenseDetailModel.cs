/*
 * Plain license data for one server; Type is nullable, so a missing server type stays null instead
 * of taking the enum's first value.
 */
using System;

namespace ValteMex.Administration.Contract.ObjectModel
{
    public class SeLicenseDetailModel
    {
        public string LicenseKey { get; set; }
        public string ServerName { get; set; }
        public OrionServerType? Type { get; set; }

        public string PoolName { get; set; }

        public DateTime MaintananceExpirationDate { get; set; }

        public bool IsTempKey { get; set; }
    }
}
