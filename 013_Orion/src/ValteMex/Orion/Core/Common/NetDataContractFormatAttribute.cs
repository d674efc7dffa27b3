using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Makes an operation send its messages with the NetDataContractSerializer (CLR type
	/// information included) in place of the DataContractSerializer, on client and service side.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class NetDataContractFormatAttribute : Attribute, IOperationBehavior
	{
		public void AddBindingParameters(OperationDescription description, BindingParameterCollection parameters)
		{
		}

		public void ApplyClientBehavior(OperationDescription description, ClientOperation proxy)
		{
			ReplaceSerializerBehavior(description);
		}

		public void ApplyDispatchBehavior(OperationDescription description, DispatchOperation dispatch)
		{
			ReplaceSerializerBehavior(description);
		}

		public void Validate(OperationDescription description)
		{
		}

		private static void ReplaceSerializerBehavior(OperationDescription description)
		{
			var behavior = description.Behaviors.Find<DataContractSerializerOperationBehavior>();
			if (behavior != null && !(behavior is NetDataContractSerializerOperationBehavior))
			{
				description.Behaviors.Remove(behavior);
				description.Behaviors.Add(new NetDataContractSerializerOperationBehavior(description));
			}
		}

		private sealed class NetDataContractSerializerOperationBehavior : DataContractSerializerOperationBehavior
		{
			public NetDataContractSerializerOperationBehavior(OperationDescription operation)
				: base(operation)
			{
			}

			public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
			{
				return new NetDataContractSerializer(name, ns);
			}

			public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
			{
				return new NetDataContractSerializer(name, ns);
			}
		}
	}
}
