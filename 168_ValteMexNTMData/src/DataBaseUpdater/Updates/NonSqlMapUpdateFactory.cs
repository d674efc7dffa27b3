/*
 * Resolves code-based updates by name. UpdateTypeProvider accepts types implementing IUpdate and
 * keys each one by the Name of an instance it creates, and Create returns a new instance for a
 * given name.
 */
using ValteMex.NTM.Common.UpdateScheme;
using ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory;

namespace ValteMex.NTM.Data.DataBaseUpdater.Updates
{
    internal class NonSqlMapUpdateFactory : ObjectTypeFactoryBase<NonSqlMapUpdateFactory>, INonSqlMapUpdateFactory
    {
        private static string Name = typeof(IUpdate).FullName;

        private class UpdateTypeProvider : ObjectTypeProviderBase
        {
            /// <summary>
            /// Activator.CreateInstance needs a public parameterless constructor on each supported
            /// type.
            /// </summary>
            protected override string GetTypeIdentifier(System.Type type) => ((IUpdate)System.Activator.CreateInstance(type)).Name;

            /// <summary>
            /// GetInterface matches the full interface name case-sensitively.
            /// </summary>
            protected override bool IsSupportedType(System.Type type) => 
                type.GetInterface(Name, false) != null;
        }

        public NonSqlMapUpdateFactory(IObjectTypeProvider provider) : base(provider) { }

        public NonSqlMapUpdateFactory() : base(new UpdateTypeProvider()) { }

        public static new INonSqlMapUpdateFactory GetInstance() => _GetInstance();


        public IUpdate Create(string name)
        {
            return (IUpdate) this.CreateObjectInstance(name);
        }

        public System.Type GetTypeByName(string name)
        {
            return this.GetObjectTypeByName(name);
        }
    }
}
