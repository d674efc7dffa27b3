/*
 * Dependency category: Network is 0 and so the default, Application is 1.
 */
namespace ValteMex.Orion.Core.Common.Enums;

public enum AutoDependencyCategory
{
	Network,
	Application
}
