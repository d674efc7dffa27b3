/*
 * Pairs a creation delegate with a name and a RequiresOrion flag, so the host can filter factories
 * before it creates any plugin.
 */
using System;

namespace ValteMex.Administration.Host
{
    internal class AdminPluginFactory : IAdminPluginFactory
    {
        private readonly Func<IAdminPlugin> factoryMethod;

        public string Name { get; private set; }
        public bool RequiresOrion { get; private set; }

        public AdminPluginFactory(string name, bool requiresOrion, Func<IAdminPlugin> factoryMethod)
        {
            Name = name;
            RequiresOrion = requiresOrion;
            this.factoryMethod = factoryMethod;
        }

        public IAdminPlugin Create()
        {
            // Each call runs the delegate again.
            return factoryMethod();
        }
    }
}
