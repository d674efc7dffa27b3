/*
 * Supplies the file pattern that selects the alerting navigation path list XML files.
 */
namespace ValteMex.Orion.Core.Common.Alerting
{
    public class AlertingNavigationPathListProvider : NavigationPathListProvider
    {
        protected override string NavigationPathListFilePattern => @".\Schemas\NavPathLists\*.alerting.xml";
    }
}
