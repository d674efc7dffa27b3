using System;
using ValteMex.Orion.Topology.Framework.Logging;

namespace ValteMex.NTM.Topology.FilterFactory
{
    /// <summary>
    /// Offers a log filter factory under the name that the data-driven logging configuration uses for it.
    /// </summary>
    internal class ProxyLogFilterFactory : ILogFilterFactory
    {
        private readonly ILogFilterFactory factory;

        public ProxyLogFilterFactory(ILogFilterFactory factory, string name)
        {
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            this.factory = factory;
            Name = name;
        }

        public string Name { get; private set; }

        public Func<object, bool> Create(string property, string value)
        {
            return factory.Create(property, value);
        }
    }
}
