using System.ServiceModel;

namespace ValteMex.InformationService.Contract2
{
    /// <summary>
    /// A SWQL query with its parameters. The service answers with a message whose body is
    /// &lt;queryResult&gt; holding &lt;template&gt; (one &lt;column name= type=/&gt; per result column,
    /// type the CLR type name) and &lt;data&gt; (one &lt;row&gt; per result row, one element per
    /// column in template order, empty with nil="true" for a null value).
    /// </summary>
    [MessageContract(WrapperName = "QueryXml", WrapperNamespace = InformationServiceNamespace.Value, IsWrapped = true)]
    public class QueryXmlRequest
    {
        [MessageBodyMember(Namespace = InformationServiceNamespace.Value, Order = 0)]
        public string query;

        [MessageBodyMember(Namespace = InformationServiceNamespace.Value, Order = 1)]
        public PropertyBag parameters;

        public QueryXmlRequest()
        {
        }

        public QueryXmlRequest(string query, PropertyBag parameters)
        {
            this.query = query;
            this.parameters = parameters;
        }
    }
}
