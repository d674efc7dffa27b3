/*
 * Applies a set of options and exposes their ValidationResult.
 */
using ValteMex.Administration.Contract.Host.Options;

namespace ValteMex.Administration.Common.Options
{
    public interface IOptionsSet
    {
        ValidationResult ValidationResult { get; }

        void SetOptions();
    }
}
