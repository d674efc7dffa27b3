/*
 * Reports a task's installation progress as overall and current-step Progress values, serialized
 * under the camel-case JSON names taskId, overall and step.
 */
using Newtonsoft.Json;
using ValteMex.Administration.Contract;

namespace ValteMex.Administration.Installer.WebApi.Models
{
    public sealed class InstallationStatus
    {
        [JsonProperty("taskId")]
        public int TaskId { get; set; }

        [JsonProperty("overall")]
        public Progress Overall { get; set; }

        [JsonProperty("step")]
        public Progress Step { get; set; }
    }
}
