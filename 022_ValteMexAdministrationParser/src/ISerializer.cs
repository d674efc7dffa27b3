/*
 * Contract for writing or reading an entity through wrapped text streams.
 */
namespace ValteMex.Administration.Parser;

using SystemInterface.IO;

public interface ISerializer
{
    void Serialize<T>(IStreamWriter streamWriter, T entity);
    T Deserialize<T>(IStreamReader streamReader);
}
