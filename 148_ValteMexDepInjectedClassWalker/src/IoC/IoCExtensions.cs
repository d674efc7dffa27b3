using System;
using System.Linq;
using Castle.Windsor;
using Microsoft.Extensions.Logging;

namespace ValteMex.DepInjectedClassWalker.IoC
{
    /// <summary>
    /// Windsor throws when the same facility is added twice, so callers check with these helpers
    /// first.
    /// </summary>
    public static class IoCExtensions
    {
        /// <summary>
        /// Determines whether the container contains a facility of the specified facility type.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="facilityType">Type of the facility.</param>
        /// <returns>
        ///   <c>true</c> if the specified container is facility registered; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsFacilityRegistered(this IWindsorContainer container, Type facilityType) => container.Kernel.GetFacilities().FirstOrDefault(facility => facility.GetType() == facilityType) != null;
        /// <summary>
        /// Determines whether the container contains a facility of the specified generic facility type.
        /// </summary>
        /// <typeparam name="TFacility">The type of the facility.</typeparam>
        /// <param name="container">The container.</param>
        /// <returns>
        ///   <c>true</c> if the specified container is facility registered; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsFacilityRegistered<TFacility>(this IWindsorContainer container) => container.IsFacilityRegistered(typeof(TFacility));
    }
}
