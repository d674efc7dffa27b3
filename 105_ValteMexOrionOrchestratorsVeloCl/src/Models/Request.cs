/*
 * One API call: connection context, query path appended to the endpoint, optional body.
 */
namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models
{
    public class Request
    {
        public ApiContext Context { get; set; }
        public string Query { get; set; }
        public object Parameters { get; set; }
    }
}
