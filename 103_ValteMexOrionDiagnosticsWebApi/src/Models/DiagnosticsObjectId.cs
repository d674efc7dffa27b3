namespace ValteMex.Orion.Diagnostics.WebApi.Models
{
    /// <summary>
    /// Identifies a server or node by its type and its ID in the database.
    /// </summary>
    public class DiagnosticsObjectId
    {
        public DiagnosticsObjectId(DiagnosticsObjectType type, string id)
        {
            Type = type;
            Id = id;
        }

        public DiagnosticsObjectType Type { get; }

        public string Id { get; }

        public override bool Equals(object obj)
        {
            return obj is DiagnosticsObjectId other && other.Type == Type && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return ((int)Type * 397) ^ (Id?.GetHashCode() ?? 0);
        }

        public override string ToString()
        {
            return $"{Type}:{Id}";
        }
    }
}
