/*
 * Pairs a value with a long time stamp, both freely settable.
 */
namespace ValteMex.Orion.Core.Common.InformationService
{
    public class TimeStamped<T>
    {
        public T Value { get; set; }
        public long TimeStamp { get; set; }
    }
}
