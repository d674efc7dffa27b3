/*
 * Internal factory that builds an XML update action from a description string.
 */
namespace ValteMex.NTM.Common.UpdateScheme
{
    internal interface IXmlUpdateComplexActionFactory
    {
        IXmlUpdateAction CreateAction(string description);
    }
}
