using System.Runtime.CompilerServices;

namespace ValteMex.Licensing.Gen4.Interfaces
{
	// This empty class is necessary to embed the XmlDoc from the implementation project.
	[CompilerGenerated]
	internal class NamespaceDoc
	{
	}
}
