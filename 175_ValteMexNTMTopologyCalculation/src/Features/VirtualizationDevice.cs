/*
 * Models a device feature as an unordered collection of virtualization roles, with the fixed
 * feature ID 341 and a constant display name. Equality treats the role list as a multiset. The
 * hash adds up the role hashes, so role order never changes it and equal devices get equal hashes.
 * GetHash forwards to GetHashCode.
 */
using ValteMex.Orion.Topology.Framework.Engine;
using System;
using System.Collections.Generic;
using System.Linq;


namespace ValteMex.NTM.Topology.Calculation.Features
{
   public sealed class VirtualizationDevice : IFeature, IEquatable<VirtualizationDevice>, IGetHash
   {
      /// <summary>
      /// Equality and the hash both read this list when called, so they follow any later change to
      /// its contents.
      /// </summary>
      public List<VirtualizationRole> Roles
      {
         get;
         private set;
      }

      /// <summary>
      /// A new device has no roles, so two new devices are equal and both hash to 0.
      /// </summary>
      public VirtualizationDevice()
      {
         Roles = new List<VirtualizationRole>();
      }

      public int FeatureID
      {
         get { return 341; }
      }

      public override int GetHashCode()
      {
         return ComputeHashBySum();
      }

      public int GetHash()
      {
         return GetHashCode();
      }

      public bool Equals(VirtualizationDevice other)
      {
         if (other == null)
         {
            return false;
         }

         // Both must hold the same roles, each as often, in any order.
         bool eqRoles = Roles.Count == other.Roles.Count
            && Roles.All(role => Roles.Count(r => r.Equals(role)) == other.Roles.Count(a => a.Equals(role)));

         // For example, [A, A, B] against [A, B, B] has matching counts of three, but A occurs
         // twice here and once there, so eqRoles is false.
         if (!eqRoles)
         {
            return false;
         }

         return true;
      }

      public override bool Equals(object obj)
      {
         return Equals(obj as VirtualizationDevice);
      }

      public override string ToString()
      {
         return "Virtualization device";
      }

      /// <summary>
      /// Addition does not depend on order, so devices holding the same roles in any order get the
      /// same hash, as Equals requires.
      /// </summary>
      private int ComputeHashBySum()
      {
         int hash = 0;

         foreach (VirtualizationRole role in Roles)
         {
            hash += role.GetHashCode();
         }

         return hash;
      }
   }
}
