/*
 * Creates the IXmlUpdateAction named by a ComplexAction step. Its type provider accepts any type
 * that implements IXmlUpdateAction. It identifies each type by the Name of an instance built with
 * the type's parameterless constructor, so every action type needs one. CreateAction casts the
 * created object to IXmlUpdateAction.
 */
#region Using

using System;
using ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory;

#endregion

namespace ValteMex.NTM.Common.UpdateScheme
{
	internal class XmlUpdateComplexActionFactory : ObjectTypeFactoryBase<XmlUpdateComplexActionFactory>, IXmlUpdateComplexActionFactory
	{
		public XmlUpdateComplexActionFactory(IObjectTypeProvider provider) : base(provider)
		{ }
		public XmlUpdateComplexActionFactory() : base(new XmlUpdaterTypeProvider())
		{ }
		static public IXmlUpdateComplexActionFactory GetInstance()
		{
			return _GetInstance();
		}
		public IXmlUpdateAction CreateAction(string description)
		{
			return (IXmlUpdateAction)CreateObjectInstance(description);
		}

		private static readonly string loaderName = typeof(IXmlUpdateAction).FullName;
		private class XmlUpdaterTypeProvider : ObjectTypeProviderBase
		{
			protected override string GetTypeIdentifier(Type type)
			{
				return ((IXmlUpdateAction)Activator.CreateInstance(type)).Name;
			}

			protected override bool IsSupportedType(Type type)
			{
				// Finds the interface by its full name, matched case-sensitively.
				return type.GetInterface(loaderName, false) != null;
			}
		}
	}
}
