/*
 * Lists the stages of an installation session, each with an explicit number. StringEnumConverter
 * makes Json.NET write each stage as its EnumMember text, so renaming a C# member keeps the JSON
 * form, while changing a number changes what stored integers mean.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.Administration.Contract.AdminService.Session
{
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum InstallationSessionStage
    {
        /// <summary>
        /// Value 0, so a field that was never set reads as None.
        /// </summary>
        [EnumMember(Value = "None")]
        None = 0,

        [EnumMember(Value = "ConnectionCheck")]
        ConnectionCheck = 1,

        [EnumMember(Value = "PreflightCheck")]
        PreflightCheck = 2,

        [EnumMember(Value = "Eula")]
        Eula = 3,

        [EnumMember(Value = "DownloadAndInstall")]
        DownloadAndInstall = 4,

        [EnumMember(Value = "Finished")]
        Finished = 5,

        [EnumMember(Value = "Restarting")]
        Restarting = 6,
    }
}
