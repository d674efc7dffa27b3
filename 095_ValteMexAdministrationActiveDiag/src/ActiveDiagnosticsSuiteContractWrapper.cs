/*
 * Adapts the library's suite contract to IActiveDiagnosticsSuiteContract. DisplayName is forwarded
 * to the wrapped suite contract. Run executes the wrapped suite and wraps its result through
 * DiagnosticSuiteWrapper.Create, so each call runs the real suite again and returns a new wrapper.
 * Create rejects a null contract.
 */
using ValteMex.Administration.Contract.Utils;
using ActiveDiagnosticsSuiteContract = ValteMex.Orion.ActiveDiagnostics.Contract.ActiveDiagnosticsSuiteContract;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
    public class ActiveDiagnosticsSuiteContractWrapper : IActiveDiagnosticsSuiteContract
    {
        private readonly ActiveDiagnosticsSuiteContract realContract;

        private ActiveDiagnosticsSuiteContractWrapper(ActiveDiagnosticsSuiteContract realContract)
        {
            this.realContract = realContract;
        }

        public string DisplayName
        {
            get { return realContract.DisplayName; }
        }

        public IDiagnosticSuite Run()
        {
            var realSuite = realContract.Run();
            return DiagnosticSuiteWrapper.Create(realSuite);
        }

        public static IActiveDiagnosticsSuiteContract Create(ActiveDiagnosticsSuiteContract wrappedContract)
        {
            Require.NotNull(wrappedContract, "wrappedContract");
            return new ActiveDiagnosticsSuiteContractWrapper(wrappedContract);
        }


    }
}
