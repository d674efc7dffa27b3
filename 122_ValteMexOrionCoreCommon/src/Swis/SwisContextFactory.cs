/*
 * Builds SWIS LINQ contexts over a connection from one of four sources: the pool's default
 * creator, a per-user creator, the system creator, or a proxy the caller passes in. Every path
 * wraps the connection in a SwisLinqProxy and passes it to Activator.CreateInstance for the
 * requested context type, so that type needs a public constructor accepting the proxy. Each static
 * helper creates a fresh factory and calls the matching instance method. That method in turn calls
 * one of the private Type-based builders.
 */
using System;

namespace ValteMex.Orion.Core.Common.Swis
{
    using ValteMex.InformationService.Linq;
	using ValteMex.InformationService.Linq.Plugins;

    public class SwisContextFactory : ISwisContextFactory
    {
        /// <summary>
        /// Each call asks the pool for a creator and opens a new connection through it. A type
        /// without a fitting constructor makes Activator throw MissingMethodException.
        /// </summary>
        private object Create(Type returnType)
        {
            var creator = SwisConnectionProxyPool.GetCreator();
            return Activator.CreateInstance(returnType, new SwisLinqProxy(creator.CreateSwisConnection()));
        }
	    /// <summary>
	    /// Uses the given proxy as is, without going through the pool.
	    /// </summary>
	    private object Create(Type returnType, SwisConnectionProxy proxy)
	    {
		    return Activator.CreateInstance(returnType, new SwisLinqProxy(proxy));
	    }

	    /// <summary>
	    /// The pool picks the creator by the user name passed in.
	    /// </summary>
	    private object CreateForUser(Type returnType, string name)
        {
            var creator = SwisConnectionProxyPool.GetCreatorForUser(name);
            return Activator.CreateInstance(returnType, new SwisLinqProxy(creator.CreateSwisConnection()));
        }

        private object CreateSystem(Type returnType)
        {
            var creator = SwisConnectionProxyPool.GetSystemCreator();
            return Activator.CreateInstance(returnType, new SwisLinqProxy(creator.CreateSwisConnection()));
        }

        public static CoreSwisContext CreateContext()
        {
            var factory = new SwisContextFactory();
            return factory.Create();
        }

        public static CoreSwisContext CreateContextForUser(string name)
        {
            var factory = new SwisContextFactory();
            return factory.CreateForUser(name);
        }

        public static CoreSwisContext CreateSystemContext()
        {
            var factory = new SwisContextFactory();
            return factory.CreateSystem();
        }

        public static CoreSwisContext CreateContext(SwisConnectionProxy proxy)
        {
            var factory = new SwisContextFactory();
            return factory.Create(proxy);
        }

        /// <summary>
        /// Unlike the instance generics, these static ones don't limit T to SwisContext, so a wrong
        /// T only fails at run time, in the constructor lookup or the cast.
        /// </summary>
        public static T CreateContext<T>()
        {
            var factory = new SwisContextFactory();
            return (T)factory.Create(typeof(T));
        }

        public static T CreateContextForUser<T>(string name)
        {
            var factory = new SwisContextFactory();
            return (T)factory.CreateForUser(typeof(T), name);
        }

        public static T CreateSystemContext<T>()
        {
            var factory = new SwisContextFactory();
            return (T)factory.CreateSystem(typeof(T));
        }

        public static T CreateContext<T>(SwisConnectionProxy proxy)
        {
            var factory = new SwisContextFactory();
            return (T)factory.Create(typeof(T), proxy);
        }

        public CoreSwisContext Create()
        {
            return (CoreSwisContext)this.Create(typeof(CoreSwisContext));
        }

        public CoreSwisContext CreateForUser(string name)
        {
            return (CoreSwisContext)this.CreateForUser(typeof(CoreSwisContext), name);
        }

        public CoreSwisContext CreateSystem()
        {
            return (CoreSwisContext)this.CreateSystem(typeof(CoreSwisContext));
        }

        public CoreSwisContext Create(SwisConnectionProxy proxy)
        {
            return (CoreSwisContext) this.Create(typeof (CoreSwisContext), proxy);
        }

        /// <summary>
        /// The SwisContext constraint makes the compiler reject types not derived from SwisContext
        /// before Activator is reached.
        /// </summary>
        public T Create<T>() where T : SwisContext
        {
            return (T)this.Create(typeof(T));
        }

	    public T Create<T>(SwisConnectionProxy proxy) where T : SwisContext
	    {
			return (T)this.Create(typeof(T), proxy);
	    }

        public T CreateForUser<T>(string name) where T : SwisContext
        {
            return (T)this.CreateForUser(typeof(T), name);
        }

        public T CreateSystem<T>() where T : SwisContext
        {
            return (T)this.CreateSystem(typeof(T));
        }
    }
}
