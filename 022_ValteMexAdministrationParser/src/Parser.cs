/*
 * Turns JSON text or a stream into a T through the injected ISerializer. A string is UTF-8 encoded
 * into a memory stream and parsed along the stream path.
 */
namespace ValteMex.Administration.Parser;

using System;
using System.IO;
using System.Text;
using Contract.Utils;
using Exceptions;
using Newtonsoft.Json;
using SystemWrapper.IO;

public sealed class Parser<T> : IParser<T>
{
    private readonly ISerializer serializer;

    public Parser(ISerializer serializer)
    {
        Require.NotNull(serializer);
        this.serializer = serializer;
    }

    public T Parse(string serializedEntity)
    {
        Require.NotEmpty(serializedEntity);

        using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(serializedEntity)))
            return Parse(stream);
    }

    public T Parse(Stream stream)
    {
        Require.NotNull(stream);

        // StreamReader detects the encoding and defaults to UTF-8, which matches the bytes the
        // string overload produces.
        using (var streamReader = new StreamReaderWrap(new StreamReader(stream)))
            return Deserialize(streamReader);
    }

    private T Deserialize(StreamReaderWrap streamReader)
    {
        try
        {
            return serializer.Deserialize<T>(streamReader);
        }
        catch (JsonSerializationException ex)
        {
            // Only these three exception types become ParserException, keeping the original as
            // inner exception; any other exception escapes unchanged.
            throw new ParserException(ex);
        }
        catch (JsonReaderException ex)
        {
            throw new ParserException(ex);
        }
        catch (ArgumentException ex)
        {
            throw new ParserException(ex);
        }
    }
}
