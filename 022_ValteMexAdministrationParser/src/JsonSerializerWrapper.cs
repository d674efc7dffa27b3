/*
 * Converts objects to and from JSON with Newtonsoft, over wrapped streams or string readers and
 * writers. Each overload wraps its source in a JsonTextWriter or JsonTextReader and delegates to
 * the overload taking that type, which logs any failure and rethrows it.
 */
namespace ValteMex.Administration.Parser;

using System;
using System.IO;
using Contract.Logger;
using Contract.Utils;
using Newtonsoft.Json;
using SystemInterface.IO;

public class JsonSerializerWrapper : ISerializer
{
    private readonly ILogger logger;

    public JsonSerializerWrapper(Func<Type, ILogger> loggerFactory)
    {
        Require.NotNull(loggerFactory);
        logger = loggerFactory(GetType());
    }

    public void Serialize<T>(IStreamWriter sw, T entity)
    {
        // Disposing the JsonTextWriter also closes the underlying writer by default.
        using (var writer = new JsonTextWriter(sw.StreamWriterInstance))
            Serialize(writer, entity);
    }

    public T Deserialize<T>(IStreamReader streamReader)
    {
        using (var jsonTextReader = new JsonTextReader(streamReader.StreamReaderInstance))
            return Deserialize<T>(jsonTextReader);
    }

    public void Serialize<T>(StringWriter sw, T entity)
    {
        using (var writer = new JsonTextWriter(sw))
            Serialize(writer, entity);
    }

    public T Deserialize<T>(StringReader stringReader)
    {
        using (var reader = new JsonTextReader(stringReader))
            return Deserialize<T>(reader);
    }

    public void Serialize<T>(JsonTextWriter writer, T entity)
    {
        // Uses library default settings, so the dd-MM-yyyy date format applied on deserialization
        // is not used here.
        var serializer = new JsonSerializer();

        try
        {
            serializer.Serialize(writer, entity);
        }
        catch (Exception e)
        {
            logger.Error(e.Message ?? "Unable to serialize entity", e);
            // Bare throw keeps the original exception and stack trace, so Parser can still match
            // JSON exception types.
            throw;
        }
    }

    public T Deserialize<T>(JsonTextReader textReader)
    {
        var serializer = JsonSerializer.Create(DefaultJsonSerializerSettings.Instance);

        try
        {
            return serializer.Deserialize<T>(textReader);
        }
        catch (Exception e)
        {
            logger.Error(e.Message ?? "Unable to deserialize entity", e);
            throw;
        }
    }
}
