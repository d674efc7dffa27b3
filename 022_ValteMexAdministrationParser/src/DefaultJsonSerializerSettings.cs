/*
 * Holds one shared Newtonsoft settings object that fixes dates to day-month-year format.
 */
namespace ValteMex.Administration.Parser;

using Newtonsoft.Json;

public static class DefaultJsonSerializerSettings
{
    public static readonly JsonSerializerSettings Instance =
        new() { DateFormatString = "dd-MM-yyyy" };
}
