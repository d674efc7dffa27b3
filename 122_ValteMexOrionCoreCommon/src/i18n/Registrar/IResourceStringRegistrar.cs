/*
 * Extends the internationalization library's resource string registrar with a lookup of one
 * resource string by resource manager ID and resource key.
 */
using System;
using ValteMex.Internationalization.Registrar;

namespace ValteMex.Orion.Core.Common.i18n.Registrar
{
	[Obsolete("Remove when NTA 3.9 is no longer supported")]
	public interface IResourceStringRegistrar : ValteMex.Internationalization.Registrar.IResourceStringRegistrar
	{
		string GetResourceString(string ResourceManagerId, string ResourceKey);
	}
}
