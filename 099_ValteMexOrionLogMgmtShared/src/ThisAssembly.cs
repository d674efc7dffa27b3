#pragma warning disable
#pragma warning restore 0436
		/// <summary>
		/// Stamps the assemblies with version and commit information for diagnostic purposes.
		/// </summary>
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
		[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
		static class ThisAssembly
		{
			/// <summary>Gets the version of the assembly.</summary>
			internal const string AssemblyVersion = "2023.2.0.0";
			/// <summary>Gets the version of the assembly as x.y.z.b where b is the git height.</summary>
			internal const string AssemblyFileVersion = "2023.2.1.2035";
			/// <summary>Gets the complete version of the assembly</summary>
			internal const string AssemblyInformationalVersion = "2023.2.1.2035+99d44514ee";
			/// <summary>Gets the commit ID of the most recent commit to impact the assembly.</summary>
			internal const string GitCommitId = "99d44514eecf8384fe192f71f8997a4b8ebb8499";
			/// <summary>Gets the date that the most recent commit to impact the assembly was authored.</summary>
			internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638197397360000000L, global::System.DateTimeKind.Utc);
			/// <summary> Gets a value indicating whether this is a pre-release build. Always false.</summary>
			internal const bool IsPrerelease = false;
			/// <summary> Gets a value indicating whether this is a release build. Always false.</summary>
			internal const bool IsPublicRelease = false;


			/// <summary>Gets the name of the assembly.</summary>
			internal const string AssemblyName = "ValteMex.Orion.LogMgmt.Shared";
			/// <summary>Gets the root namespace of the project.</summary>
			internal const string RootNamespace = "ValteMex.Orion.LogMgmt.Shared";
			/// <summary>Gets the title of the assembly.</summary>
			internal const string AssemblyTitle = RootNamespace;
			/// <summary>Gets the build configuration used to build the assembly.</summary>
			internal const string AssemblyConfiguration = "Release";
		}
