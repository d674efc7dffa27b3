/*
 * Contract for turning JSON text or a stream into a T.
 */
namespace ValteMex.Administration.Parser;

using System.IO;

public interface IParser<out T>
{
    T Parse(string serializedEntity);
    T Parse(Stream stream);
}
