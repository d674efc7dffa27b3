/*
 * Builds an integer weight array in which one chosen index gets a fixed weight and every other
 * index gets a multiple of a step.
 */
using System;

namespace ValteMex.Packaging.Core.Dependencies.ORToolsResolution
{
   public static class Utils
   {
      public static int[] GenerateWeights(int resultSize, int convergenceIndex, int convergenceWeight, int step)
      {
         if (resultSize <= 0)
         {
            throw new ArgumentOutOfRangeException("resultSize");
         }

         if (convergenceWeight < 0)
         {
            throw new ArgumentOutOfRangeException("convergenceWeight");
         }

         if (step < 0)
         {
            throw new ArgumentOutOfRangeException("step");
         }

         int[] output = new int[resultSize];
         // Fills from the last index down, starting at resultSize*step. The running value shrinks
         // by step above the convergence index, grows by step below it, and stays unchanged at it.
         // Example: size 4, index 1, weight 1, step 10 gives [20, 1, 30, 40]; an index outside
         // 0..size-1, such as -1, gives [10, 20, 30, 40].
         for (int i = output.Length - 1, wi = resultSize*step; i >= 0; i--)
         {
            if (i == convergenceIndex)
            {
               output[i] = convergenceWeight;
            }
            else
            {
               output[i] = wi;
               wi += ((i > convergenceIndex) ? -1 : 1)*step;
            }

         }

         return output;
      }
   }
}
