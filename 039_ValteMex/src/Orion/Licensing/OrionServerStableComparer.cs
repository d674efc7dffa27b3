/*
 * Orders servers deterministically by ServerType enum order and then by Id; HostName is never
 * consulted.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Licensing
{
    public class OrionServerStableComparer : 
        IComparer<OrionServer>
    {
        /// <summary>
        /// Null arguments throw. Two servers with the same type and Id compare as 0 even when their
        /// host names differ.
        /// </summary>
        public int Compare(OrionServer x, OrionServer y)
        {
            if (x == null)
            {
                throw new ArgumentNullException("x");
            }

            if (y == null)
            {
                throw new ArgumentNullException("y");
            }

            var result =
                x.ServerType.CompareTo(y.ServerType);

            if (result != 0)
            {
                return result;
            }

            result =
                x.Id.CompareTo(y.Id);

            if (result != 0)
            {
                return result;
            }

            return 0;
        }
    }
}
