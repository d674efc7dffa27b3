/*
 * Registers the parser types with the Windsor container: any IParser<T> resolves to Parser<T>,
 * whose ISerializer dependency is filled by JsonSerializerWrapper registered under the name
 * jsonWrapper.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Administration.Contract.Utils.Extensions;
using Container = Castle.MicroKernel.Registration.Component;

namespace ValteMex.Administration.Parser
{
    using Castle.Core;
    
    public class ParserInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            container.RegisterGenericTransient(typeof(IParser<>), typeof(Parser<>));

            container.RegisterTransient<ISerializer, JsonSerializerWrapper>("jsonWrapper");
        }
    }
}
