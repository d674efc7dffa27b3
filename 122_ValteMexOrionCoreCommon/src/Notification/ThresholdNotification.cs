/*
 * Publishes a threshold notification whose source instance properties are the caller's dictionary
 * itself, returned as given with no copying and no added keys. No account id is passed to the base
 * class.
 */
namespace ValteMex.Orion.Core.Common.Notification
{
    using System.Collections.Generic;

    public class ThresholdNotification : CommonNotification
    {
        private readonly IDictionary<string, object> _sourceProperties;

        public ThresholdNotification(string indicationType, IDictionary<string, object> sourceProperties)
            : base(indicationType)
        {
            _sourceProperties = sourceProperties;
        }

        protected override IDictionary<string, object> GetSourceInstanceProperties()
        {
            return _sourceProperties;
        }
    }
}
