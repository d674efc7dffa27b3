/*
 * Lets Json.NET create objects of T by resolving them from the Windsor container held by
 * Installer. While that container is null, CanConvert reports false and Create returns null;
 * otherwise they defer to the base check and the container.
 */
using System;

using Castle.Windsor;
using Newtonsoft.Json.Converters;

using ValteMex.Orion.LogMgmt.Common.Ioc;

namespace ValteMex.Orion.LogMgmt.RuleProcessing.Rules
{
    public class LogJsonCustomConverter<T> : CustomCreationConverter<T> where T : class
    {
        public override bool CanConvert(Type objectType)
        {
            if (Installer.Container == null)
            {
                return false;
            }

            return base.CanConvert(objectType);
        }

        public override T Create(Type objectType)
        {
            IWindsorContainer currentContainer = Installer.Container;
            if (currentContainer == null)
            {
                return default(T);
            }

            return currentContainer.Resolve<T>();
        }
    }
}
