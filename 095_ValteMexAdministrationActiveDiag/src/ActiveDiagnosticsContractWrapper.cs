/*
 * Adapts the library's ActiveDiagnosticsContract to IActiveDiagnosticsContract. Instances come
 * only from Create, which rejects null. Dispose is forwarded to the wrapped contract, and suites
 * are wrapped as they are read.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Utils;
using ActiveDiagnosticsContract = ValteMex.Orion.ActiveDiagnostics.Contract.ActiveDiagnosticsContract;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
    public class ActiveDiagnosticsContractWrapper : IActiveDiagnosticsContract
    {
        private readonly ActiveDiagnosticsContract realContract;

        /// <summary>
        /// The constructor is private so that every instance passes through the null check in
        /// Create.
        /// </summary>
        private ActiveDiagnosticsContractWrapper(ActiveDiagnosticsContract realContract)
        {
            this.realContract = realContract;
        }

        public void Dispose()
        {
            realContract.Dispose();
        }

        public IEnumerable<IActiveDiagnosticsSuiteContract> Suites
        {
            get
            {
                // Each read of Suites enumerates the wrapped suites again and creates new wrapper
                // objects, so wrappers from separate enumerations are never the same instance.
                return realContract.Suites.Select(ActiveDiagnosticsSuiteContractWrapper.Create);
            }
        }

        public static IActiveDiagnosticsContract Create(ActiveDiagnosticsContract wrappedContract)
        {
            Require.NotNull(wrappedContract, "wrappedContract");
            return new ActiveDiagnosticsContractWrapper(wrappedContract);
        }
    }
}
