/*
 * Declares a contravariant check of whether two license details count as alike.
 */
using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Orion.Licensing.Equivalence
{
    public interface ILicenseLikenessComparer<in T> where T : ILicenseDetail
    {
        bool IsAlike(T x, T y);
    }
}
