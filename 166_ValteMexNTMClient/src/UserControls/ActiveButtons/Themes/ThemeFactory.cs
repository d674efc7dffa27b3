/*
 * Picks the ITheme used to draw a form's active buttons. It checks DWM composition, the OS
 * version, server edition and visual styles in a fixed order, and the first match wins. Standard
 * is the fallback.
 */
namespace ValteMex.NTM.Client.UserControls.ActiveButtons.Themes
{
  using System;
  using System.Runtime.InteropServices;
  using System.Windows.Forms;
  using ValteMex.Logging;
  using ValteMex.NTM.Client.UserControls.ActiveButtons.Utils;
  using Environment = System.Environment;

  internal class ThemeFactory
  {
    private static readonly Log Log = new Log();
    private const int OS_ANYSERVER = 29;

    /// <summary>
    /// Imported by ordinal from shlwapi and called with OS_ANYSERVER to ask whether the system is a
    /// server edition.
    /// </summary>
    [DllImport("shlwapi.dll", EntryPoint = "#437", SetLastError = true)]
    private static extern bool IsOS(int os);

    private readonly Form form;
    public static bool IsWindowsServer()
    {
      return IsOS(OS_ANYSERVER);
    }

    public ThemeFactory(Form form)
            {
      this.form = form;
    }

    public ITheme GetTheme()
    {
      Version v = Environment.OSVersion.Version;
            Log.Warn(string.Format("ThemeFactory: Win32.DwmIsCompositionEnabled {0},  Version {1}", Win32.DwmIsCompositionEnabled, v));
      // Version 6.2 build 9200 with composition on: a server edition gets Aero, and anything else
      // falls through to AeroWin8 below.
      if (Win32.DwmIsCompositionEnabled && v.Major == 6 && v.Minor == 2 && v.Build == 9200 && IsWindowsServer())
      {
        Log.Warn("ThemeFactory Aero 2012 R2");
        return new Aero(form);
      }

      if (Win32.DwmIsCompositionEnabled && v.Major == 6 && v.Minor == 2 && v.Build == 9200)
      {
        Log.Warn("ThemeFactory windows 8");
        return new AeroWin8(form);
      }

      // Composition on any other version gives Aero.
      if (Win32.DwmIsCompositionEnabled)
      {
        Log.Warn("ThemeFactory Aero");
        return new Aero(form);
      }

      // Without composition, visual styles with Win32.version above 6 give Styled, visual styles
      // otherwise give XpStyle, and no visual styles give Standard.
      if (Application.RenderWithVisualStyles && Win32.version > 6)
      {
        Log.Warn("ThemeFactory vista basic");
        return new Styled(form);
      }

      if (Application.RenderWithVisualStyles)
      {
        Log.Warn("ThemeFactory xp");
        return new XpStyle(form);
      }

      Log.Warn("ThemeFactory standard");
      return new Standard(form);
    }
  }
}
