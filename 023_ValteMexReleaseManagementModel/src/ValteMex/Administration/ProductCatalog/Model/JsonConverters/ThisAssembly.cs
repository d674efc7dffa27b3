#pragma warning disable 1591
/// <summary>
/// A compile-time C# code generator that emits constants based on assembly and AssemblyInfo attributes.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[global::System.Runtime.CompilerServices.CompilerGenerated]
internal static class ThisAssembly
{
	/// <summary>
	/// The value of the <see cref="System.Reflection.AssemblyConfigurationAttribute.Configuration"/> in this assembly's manifest.
	/// </summary>
	internal const string AssemblyConfiguration = "Release";
	/// <summary>
	/// The value of the <see cref="System.Reflection.AssemblyFileVersionAttribute.Version"/> in this assembly's manifest.
	/// </summary>
	internal const string AssemblyFileVersion = "2023.2.1.2035";
	/// <summary>
	/// The value of the <see cref="System.Reflection.AssemblyInformationalVersionAttribute.InformationalVersion"/> in this assembly's manifest.
	/// </summary>
	internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
	/// <summary>
	/// The value of the <see cref="System.Reflection.AssemblyName.Name"/> in this assembly's manifest.
	/// </summary>
	internal const string AssemblyName = "ValteMex.ReleaseManagement.Model";
	/// <summary>
	/// The value of the <see cref="System.Reflection.AssemblyTitleAttribute.Title"/> in this assembly's manifest.
	/// </summary>
	internal const string AssemblyTitle = "ValteMex.ReleaseManagement.Model";
	/// <summary>
	/// The value of the <see cref="System.Reflection.AssemblyVersionAttribute.Version"/> in this assembly's manifest.
	/// </summary>
	internal const string AssemblyVersion = "2023.2.0.0";
	/// <summary>
	/// The value of the <see cref="System.Reflection.AssemblyMetadataAttribute.Metadata"/> with the key 'GitCommitId' in this assembly's manifest.
	/// </summary>
	internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
	/// <summary>
	/// Whether this assembly was built in a Pre-release configuration. This value may not exactly align with whether the built assembly has pre-release git version metadata because a Release (i.e. stable) build can be made using a pre-release configuration.
	/// </summary>
	internal const bool IsPrerelease = false;
	/// <summary>
	/// Whether this assembly was built in a Public Release configuration.
	/// </summary>
	internal const bool IsPublicRelease = false;
	/// <summary>
	/// The default namespace of the project. May be null.
	/// </summary>
	internal const string RootNamespace = "ValteMex.ReleaseManagement.Model";
	/// <summary>
	/// The date of the commit used to build this assembly.
	/// </summary>
	internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638197397360000000, global::System.DateTimeKind.Utc);
}
namespace ValteMex.Administration.ProductCatalog.Model.JsonConverters {

    using System;
    using Newtonsoft.Json;


    public class ToUpercaseConverter : JsonConverter
    {
        public static object Enabled = "ToUpercaseEnabled";

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        public override object ReadJson(
            JsonReader reader,
            Type objectType,
            object existingValue,
            JsonSerializer serializer)
        {
            // only do conversion when enabled
            var conversionEnabled = serializer.Context.Context == Enabled;
            if (!conversionEnabled || reader.Value == null)
            {
                return reader.Value;
            }

            return reader.Value.ToString().ToUpperInvariant();
        }

        public override bool CanWrite => true;

        public override void WriteJson(
            JsonWriter writer,
            object value,
            JsonSerializer serializer)
        {
            // only do conversion when enabled
            if (value != null)
            {
                var conversionEnabled = serializer.Context.Context == Enabled;
                writer.WriteValue(conversionEnabled ? value.ToString().ToUpperInvariant() : value);
            }
        }
    }
}
