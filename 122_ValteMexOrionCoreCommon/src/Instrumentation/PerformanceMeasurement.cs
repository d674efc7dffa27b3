/*
 * Serializable record of timing statistics for one resource key and operation type, using short
 * data contract member names. The KnownType attributes list the five key classes, so ResourceKey
 * can be deserialized as any of them; a key type outside that list is unknown to the serializer.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Common.Instrumentation.Keys;

namespace ValteMex.Orion.Core.Common.Instrumentation
{
    [Serializable]
    [DataContract(Name = "WPM", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [KnownType(typeof(PageId))]
    [KnownType(typeof(RequestId))]
    [KnownType(typeof(ResourceId))]
    [KnownType(typeof(ViewId))]
    [KnownType(typeof(UniversalId))]
    public class PerformanceMeasurement
    {
        [DataMember(Name = "K")]
        public KeyBase ResourceKey { get; set; }
        [DataMember(Name = "OT")]
        public OperationType OperationType { get; set; }
        [DataMember(Name = "E")]
        public int ExecutionCount;
        [DataMember(Name = "S")]
        public long ExecutionTimeSum;
        /// <summary>
        /// Together with the count and the sum, this sum of squares lets a variance be derived as
        /// SS/E minus (S/E) squared.
        /// </summary>
        [DataMember(Name = "SS")]
        public long ExecutionTimeSquaredSum;

        [DataMember(Name = "B0")]
        public int Bucket_0;
        /// <summary>
        /// The serialized names B0 to B9 follow the position of each field, not the number in its
        /// field name.
        /// </summary>
        [DataMember(Name = "B1")]
        public int Bucket_50;
        [DataMember(Name = "B2")]
        public int Bucket_100;
        [DataMember(Name = "B3")]
        public int Bucket_200;
        [DataMember(Name = "B4")]
        public int Bucket_500;
        [DataMember(Name = "B5")]
        public int Bucket_1000;
        [DataMember(Name = "B6")]
        public int Bucket_2000;
        [DataMember(Name = "B7")]
        public int Bucket_5000;
        [DataMember(Name = "B8")]
        public int Bucket_10000;
        [DataMember(Name = "B9")]
        public int Bucket_20000;

        public override string ToString()
        {
            return string.Format("{0}-{1} {2}x AVG: {3}ms", ResourceKey, OperationType, ExecutionCount, GetAvgMs());
        }

        private string GetAvgMs()
        {
            // Integer division truncates: a sum of 1005 over 2 runs shows 502, and zero runs show
            // N/A instead of dividing by zero.
            return ExecutionCount > 0 ? (ExecutionTimeSum/ExecutionCount).ToString() : "N/A";
        }
    }
}
