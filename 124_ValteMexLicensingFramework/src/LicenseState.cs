/*
 * Declares an empty public class with no members, fields or behavior.
 */
namespace ValteMex.Licensing.Framework
{
    public class LicenseState
    {
    }
}
