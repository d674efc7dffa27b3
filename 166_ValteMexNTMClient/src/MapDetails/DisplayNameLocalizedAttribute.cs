/*
 * Sets a property's grid display name from a resource key, resolved once through
 * NodeDetailsHelper.LookupResource when the attribute is constructed.
 */
using System;
using System.ComponentModel;
namespace ValteMex.NTM.Client.MapDetails
{
    [AttributeUsageAttribute(AttributeTargets.Property)]
    public class DisplayNameLocalizedAttribute : DisplayNameAttribute
    {
        public DisplayNameLocalizedAttribute(Type resourceManagerProvider, string resourceKey)
            : base(NodeDetailsHelper.LookupResource(resourceManagerProvider, resourceKey))
        {
        }
    }
}
