/*
 * Declares the WCF contract for macro support: fetching macro picker definitions for a
 * MacroContext, optionally with a preview flag, and formatting one value string using a formatter
 * and a data type that are also passed as strings.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.Orion.Core.Models.MacroParsing;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
	/// <exclude />
	[ServiceContract(Name = "CoreBusinessLayerMacroParser", Namespace = "http://schemas.valtemex.com/2008/Core")]
	[AuditAttribute]
	[Hubble]
	[I18N]
	public interface ICoreBusinessLayerMacroParser
	{
		[OperationContract(Name = "GetMacroPickerDefinition")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		List<MacroPickerDefinition> GetMacroPickerDefinition(MacroContext context);

		/// <summary>
		/// Adds the preview flag as its own operation; WCF requires unique operation names within a
		/// contract, so even an overload of GetMacroPickerDefinition would need a distinct Name.
		/// </summary>
		[OperationContract(Name = "GetMacroPickerDefinitionWithPreview")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		List<MacroPickerDefinition> GetMacroPickerDefinitionWithPreview(MacroContext context, bool preview);

		/// <summary>
		/// All three inputs are plain strings, so an unknown formatter or data type cannot be
		/// caught at compile time.
		/// </summary>
		[OperationContract(Name = "FormatMacroValue")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		string FormatMacroValue(string formatter, string value, string dataType);
	}
}
