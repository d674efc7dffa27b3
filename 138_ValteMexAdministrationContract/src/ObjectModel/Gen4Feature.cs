/*
 * A named feature with an unsigned 64-bit value, held as plain settable data.
 */
namespace ValteMex.Administration.Contract.ObjectModel
{
    public class Gen4Feature
    {
        public string FeatureName { get; set; }
        public ulong FeatureValue { get; set; }
    }
}
