/*
 * Publishes an operation on a net object identifier. The constructor splits the identifier once
 * into a prefix and a suffix. GetSourceInstanceProperties returns those two parts with the full
 * identifier and the caller's instance type.
 */
using System;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class NetObjectOperationIndication : Indication
    {
        private string netObject;
        private string netObjectPrefix;
        private string netObjectSuffix;
        private string instanceType;

        public NetObjectOperationIndication(IndicationType indicationType, string netobject, string instanceType) :
            base( indicationType )
        {
            // Both strings are required because they are copied straight into the published bag.
            if( netobject == null )
            {
                throw new ArgumentNullException( "netobject" );
            }
            if( instanceType == null )
            {
                throw new ArgumentNullException( "instanceType" );
            }
            this.netObject = netobject;
            // The first two entries returned by NetObjectHelper.ParseNetObject become the prefix
            // and the suffix, so the parse must return at least two elements.
            string[] tokens = NetObjectHelper.ParseNetObject( netobject );
            this.netObjectPrefix = tokens[ 0 ];
            this.netObjectSuffix = tokens[ 1 ];
            this.instanceType = instanceType;
        }

        /// <summary>
        /// Returns the source instance (primary) properties
        /// </summary>
        /// <returns>Returns the source instance (primary) properties</returns>
        public override PropertyBag GetSourceInstanceProperties()
        {
            PropertyBag properties = new PropertyBag();

            properties.Add( "InstanceType", instanceType );
            properties.Add( "NetObject", netObject );
            properties.Add( "NetObjectPrefix", netObjectPrefix );
            properties.Add( "NetObjectSuffix", netObjectSuffix );

            return properties;
        }
    }
}
