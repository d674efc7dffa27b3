/*
 * Describes one virtualization role as a device type plus a list of guest address strings, with
 * equality and hashing that ignore address order. Equals sorts both lists ordinally and compares
 * them element by element before comparing types. The hash starts from the type's hash and adds
 * each address hash, so reordering the addresses leaves it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.NTM.Topology.Calculation.Features
{
   public class VirtualizationRole : IEquatable<VirtualizationRole>
   {
      public VirtualizationDeviceType Type
      {
         get;
         set;
      }

      /// <summary>
      /// Duplicates count, so an address listed twice must also appear twice in the other role for
      /// them to be equal.
      /// </summary>
      public List<string> GuestAddresses
      {
         get;
         set;
      }

      public VirtualizationRole()
      {
         GuestAddresses = new List<string>();
      }

      public bool Equals(VirtualizationRole other)
      {
         if (other == null)
         {
            return false;
         }
         
         // Both lists must hold the same addresses, as often each, in any order, and then the types
         // must match.
         bool eqIPAddresses = GuestAddresses.Count == other.GuestAddresses.Count
            && GuestAddresses.OrderBy(a => a, StringComparer.Ordinal)
               .SequenceEqual(other.GuestAddresses.OrderBy(a => a, StringComparer.Ordinal));

         // For example, ["b", "a"] and ["a", "b"] both sort to ["a", "b"] and pass, while ["a",
         // "a"] against ["a", "b"] fails.
         if (!eqIPAddresses)
         {
            return false;
         }

         return Type.Equals(other.Type);
      }

      public override bool Equals(object obj)
      {
         return Equals(obj as VirtualizationRole);
      }

      public override int GetHashCode()
      {
         return ComputeHashBySum();
      }

      /// <summary>
      /// Roles that are equal share a type and the same addresses with the same counts, so this
      /// order-free sum gives them equal hashes.
      /// </summary>
      private int ComputeHashBySum()
      {
         int hash = Type.GetHashCode();

         foreach (string address in GuestAddresses)
         {
            hash += address.GetHashCode();
         }

         return hash;
      }
   }
}
