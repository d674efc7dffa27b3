/*
 * Finds polling result handler types and creates them by their Description text, building on a
 * generic object type factory. The nested provider accepts a type when it implements an interface
 * whose full name equals IPollingResultsHandler's, compared case-sensitively, and takes the type's
 * identifier by creating an instance and reading Description. CreateHandler and
 * GetHandlerTypeByDescription then look up by that same text.
 */
using System;
using ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory;

namespace ValteMex.NTM.Pollers.ResultsProcessing
{
	internal class NtmPollingResultsHandlerFactory : ObjectTypeFactoryBase<NtmPollingResultsHandlerFactory>, INtmPollingResutlsHandlerFactory
	{
		#region ResultHandlerTypeProvider

		private class ResultHandlerTypeProvider : ObjectTypeProviderBase
		{
			protected override bool IsSupportedType(Type type)
			{
				return type.GetInterface(_iPollingResutsHandlerName, false) != null;
			}

			protected override string GetTypeIdentifier(Type type)
			{
				// Every candidate type needs a public parameterless constructor here, or
				// Activator.CreateInstance throws while types are being identified.
				return ((IPollingResultsHandler)Activator.CreateInstance(type)).Description;
			}
		}

		#endregion ResultHandlerTypeProvider

		#region methods and c-tors

		public NtmPollingResultsHandlerFactory(IObjectTypeProvider provider) : base(provider)
		{
		}

		public NtmPollingResultsHandlerFactory() : base(new ResultHandlerTypeProvider())
		{
		}

		public static INtmPollingResutlsHandlerFactory GetInstance()
		{
			return _GetInstance();
		}

		public IPollingResultsHandler CreateHandler(string description)
		{
			return (IPollingResultsHandler)CreateObjectInstance(description);
		}

		public Type GetHandlerTypeByDescription(string description)
		{
			return GetObjectTypeByName(description);
		}
		#endregion methods and c-tors

		private static string _iPollingResutsHandlerName = typeof(IPollingResultsHandler).FullName;
	}
}
