/*
 * Exposes a log file collection flag and an event raised when feature settings change.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Common.Utility
{
	public interface IFeatureSettings
	{		
		bool LogFilesCollectionEnabled { get; }
		event Action FeatureSettingsChanged;
	}
}
