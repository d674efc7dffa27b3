/*
 * One named update step: initialised from a service container, then executed.
 */
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.Common.UpdateScheme
{
    public interface IUpdate
    {
        string Name { get; }

        void Initialize(GenericServiceContainer initDataContainer);

        void Execute();
    }
}
