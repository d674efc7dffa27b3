using System;

namespace ValteMex.Packaging.Contract.Plugins
{
	/// <summary>
	/// Put on an assembly to name a packaging plug-in type it holds; the plug-in kinds derive from it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public abstract class ExtensionPluginAttribute : Attribute
	{
		protected ExtensionPluginAttribute(Type type)
		{
			Type = type;
		}

		public Type Type { get; }
	}

	/// <summary>
	/// Names a type that loads manifest sections (IManifestSectionLoader).
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ManifestSectionLoaderAttribute : ExtensionPluginAttribute
	{
		public ManifestSectionLoaderAttribute(Type type) : base(type)
		{
		}
	}

	/// <summary>
	/// Names a type that writes package parts when a package is built (IPackagePartBuilder).
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class PackagePartBuilderAttribute : ExtensionPluginAttribute
	{
		public PackagePartBuilderAttribute(Type type) : base(type)
		{
		}
	}

	/// <summary>
	/// Names a type that reads the data packs of a package (IDataPackProvider).
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class DataPackProviderAttribute : ExtensionPluginAttribute
	{
		public DataPackProviderAttribute(Type type) : base(type)
		{
		}
	}
}
