/*
 * Holds one shared date constant, set to the latest representable DateTime.
 */
using System;
using Newtonsoft.Json;

internal static class GlobalConstants
{
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
