/*
 * Exception type deriving from ArgumentOutOfRangeException that has only a parameterless
 * constructor.
 */
using System;

namespace ValteMex.Packaging.Core.Dependencies.ORToolsResolution
{
   public class OptimalSolutionNotFoundException : ArgumentOutOfRangeException
   {
      public OptimalSolutionNotFoundException()
      {
      }
   }
}
