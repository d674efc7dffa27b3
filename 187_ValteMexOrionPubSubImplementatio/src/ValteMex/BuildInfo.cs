/*
 * Exposes fixed build metadata as static fields: an application name, a parsed build timestamp,
 * the executing assembly's version read when the type initializes, and commit-hash and
 * build-configuration strings.
 */
using System;
using System.Globalization;
using System.Reflection;
using ValteMex.Orion.Core.Common;

namespace ValteMex
{
    internal static class BuildInfo
    {
        public static readonly string ApplicationName = "Core";
        public static readonly DateTime BuildTime = DateTime.Parse("2020-03-25T19:31:24", null, DateTimeStyles.RoundtripKind);
        public static readonly Version Version = Assembly.GetExecutingAssembly().GetName().Version;
        public static readonly string CommitHash = "";
        public static readonly string BuildConfiguration = "";
    }
}
