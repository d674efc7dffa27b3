using System;
using System.Collections.Generic;
using Microsoft.Deployment.WindowsInstaller;

namespace ValteMex.Administration.InstallExecutor.Executors;

/// <summary>
/// Carries a files-in-use prompt raised during a Windows Installer run, and the answer sent back to
/// that prompt.
/// </summary>
public class FilesInUseEventArgs : EventArgs
{
    /// <summary>
    /// Get or set the message that should be displayed.
    /// </summary>
    public string? Message { get; set; }

    /// <summary>
    /// Gets or sets list of processes running that are using files that need to be updated.
    /// </summary>
    public IEnumerable<string>? FilesInUse { get; set; }

    /// <summary>
    /// Gets and sets the response back to the installer.
    /// </summary>
    public MessageResult Result { get; set; }
}
