/*
 * Requests a workflow change; StringEnumConverter makes JSON carry the workflow as its enum member
 * name rather than as a number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Installer.WebApi.Models
{
    public class InstallWorkflowTypeRequest
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public InstallationWorkflow WorkflowToSet { get; set; }
    }
}
