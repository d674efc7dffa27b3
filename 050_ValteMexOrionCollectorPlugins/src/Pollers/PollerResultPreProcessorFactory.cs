/*
 * Maps result-type names to pre-processor types and creates pre-processors by those names. The
 * nested type provider accepts types that implement IPollerResultPreProcessor and keys each one by
 * the ResultType its Description reports.
 */
using System;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory;

namespace ValteMex.Orion.Collector.Plugins.Pollers
{
	public class PollerResultPreProcessorFactory : ObjectTypeFactoryBase<PollerResultPreProcessorFactory>, IPollerResultPreProcessorFactory
	{
		public PollerResultPreProcessorFactory()
			: base(new ResultPreprocessorTypeProvider())
		{
		}
		

		public static new IPollerResultPreProcessorFactory GetInstance()
		{
			return _GetInstance();
		}

		public IPollerResultPreProcessor CreatePreprocessor(String resultType)
		{
			return (IPollerResultPreProcessor)CreateObjectInstance(resultType);
		}

		public Type GetPreprocessorTypeByResult(String resultType)
		{
			return GetObjectTypeByName(resultType);
		}

		private class ResultPreprocessorTypeProvider : ObjectTypeProviderBase
		{
			protected override String GetTypeIdentifier(Type type)
			{
				// Each candidate type is instantiated through its parameterless constructor just
				// to read its key. A supported type without such a constructor, or whose
				// constructor throws, fails here.
				IPollerResultPreProcessor prc = (IPollerResultPreProcessor)Activator.CreateInstance(type);
				
				return prc.Description.ResultType;				
			}

			protected override Boolean IsSupportedType(Type type)
			{
				return type.GetInterface(IPreprocessorTypeName, false) != null;
			}
		}

		private static String IPreprocessorTypeName = typeof(IPollerResultPreProcessor).FullName;
	}
}
