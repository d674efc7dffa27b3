/*
 * Data contract carrying query options. It holds only the output format, which is set once in the
 * constructor and is read-only afterwards.
 */
using System.Runtime.Serialization;

namespace ValteMex.InformationService.Contract2
{
    [DataContract(
        Namespace = "http://schemas.valtemex.com/2007/08/informationservice/queryoptions",
        Name = "QueryOptions")]
    public class QueryOptions
    {
        /// <summary>
        /// IsRequired makes deserialization fail when outputFormat is missing from the message.
        /// </summary>
        [DataMember(Name = "outputFormat", Order = 1, IsRequired = true)]
        private readonly QueryOutputFormat outputFormat;

        public QueryOptions(QueryOutputFormat outputFormat)
        {
            this.outputFormat = outputFormat;
        }

        public QueryOutputFormat OutputFormat { get { return this.outputFormat; } }
    }
}
