using ValteMex.Administration.DiagnosticsService.Contract;

namespace ValteMex.Orion.Diagnostics.WebApi.Models
{
    /// <summary>
    /// A server or node whose diagnostics can be collected, with the result of its current run.
    /// </summary>
    public class DiagnosticsObject
    {
        public DiagnosticsObject(DiagnosticsObjectId id, string name, bool isDoWReady, OrionServer orionServer)
        {
            Id = id;
            Name = name;
            IsDoWReady = isDoWReady;
            OrionServer = orionServer;
        }

        public DiagnosticsObjectId Id { get; }

        public DiagnosticsObjectType Type => Id.Type;

        public string Name { get; }

        public bool IsDoWReady { get; }

        public OrionServer OrionServer { get; }

        /// <summary>
        /// A node is collected as an entity (SWIS entity name and ID) by the server that polls it.
        /// </summary>
        public bool IsEntity => Id.Type.GetSwisEntity() != null;

        public DiagnosticsResult CurrentResult { get; set; }

        /// <summary>
        /// Starts a new result with the token of the run; true when the run started on the server.
        /// </summary>
        public bool InitCollection(ExecutionToken token)
        {
            CurrentResult = new DiagnosticsResult(token);
            return token.StartState == DiagnosticsState.Running || token.StartState == DiagnosticsState.Started;
        }
    }
}
