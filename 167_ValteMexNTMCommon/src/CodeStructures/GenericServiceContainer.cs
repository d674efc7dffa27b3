using System.ComponentModel.Design;

namespace ValteMex.NTM.Common.CodeStructures
{
    /// <summary>
    /// ServiceContainer with generic wrappers keyed by the type argument, so add and get must use
    /// the same T.
    /// </summary>
    public class GenericServiceContainer : ServiceContainer
    {
        /// <summary>
        /// AddService using generic arguments for service interface and
        /// service instance. Must specify the service interface type as the
        /// only explicit generic argument. The service object argument type
        /// will be automatically inferred from the service object argument
        /// (if possible), else may also set that explicitly.
        /// 
        /// Example Usage:
        ///		container.AddService&lt;IFoo&gt;( fooServiceInstance );
        /// 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="service"></param>
        public void AddService<T>(T service)
        {
            // The key is typeof(T), not the runtime type of service, so a service added as a
            // concrete class cannot be fetched by its interface.
            AddService(typeof(T), service);
        }

        /// <summary>
        /// RemoveService using generic argument for service interface. Must
        /// specify the service interface type as the only explicit generic
        /// argument.
        /// 
        /// Example Usage:
        /// 	container.RemoveService&lt;IFoo&gt;();
        /// 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public void RemoveService<T>()
        {
            RemoveService(typeof(T));
        }

        /// <summary>
        /// GetService using generic arguments for service type, which must
        /// be the same type as the service interface. Must specify the
        /// service interface type as the only explicit generic argument.
        /// 
        /// Example Usage:
        /// 	var fooService = container.GetService&lt;IFoo&gt;();
        /// 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetService<T>()
        {
            // Returns null for a missing service of reference type; for a value type T the cast of
            // null throws.
            return (T)GetService(typeof(T));
        }

        /// <summary>
        /// HasService using generic arguments for service type, which must
        /// be the same type as the service interface. Must specify the
        /// service interface type as the only explicit generic argument.
        /// 
        /// Example Usage:
        /// 	var hasService = container.GetService&lt;IFoo&gt;() != null;
        /// 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public bool HasService<T>()
        {
            // A service registered with a null-returning callback also reads as absent here.
            return GetService(typeof(T)) != null;
        }
    }
}
