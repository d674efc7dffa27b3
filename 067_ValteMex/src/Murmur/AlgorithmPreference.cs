/*
 * Internal enum of three algorithm preferences, with Auto as zero.
 */
namespace Murmur
{
  internal enum AlgorithmPreference
  {
    Auto = 0,
    X64 = 1,
    X86 = 2,
  }
}
