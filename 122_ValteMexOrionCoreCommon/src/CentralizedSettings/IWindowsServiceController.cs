/*
 * Abstracts a Windows service controller: status, names, start, stop and a timed wait for a
 * status, plus a settable WindowsServiceRestartState.
 */
using System;
using System.ServiceProcess;

namespace ValteMex.Orion.Core.Common.CentralizedSettings;

public interface IWindowsServiceController
{
	ServiceControllerStatus Status { get; }

	string ServiceName { get; }

	string DisplayName { get; }

	WindowsServiceRestartState RestartState { get; set; }

	void Start();

	void Stop();

	void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout);
}
