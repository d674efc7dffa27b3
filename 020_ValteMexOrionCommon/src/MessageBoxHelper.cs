/*
 * Shows a native Windows message box with no owner window, passing the caller's title and text,
 * and passing the MessageType value as the box's Win32 style flags.
 */
using System;
using System.Runtime.InteropServices;

namespace ValteMex.Orion.Common
{
	[Flags]
	public enum MessageType
	{
		Error = 16,
		Question = 32,
		Warning = 48,
		Info = 64,
	}

	public static class MessageBoxHelper
	{
		public static void ShowMessageBox(string title, string text, MessageType type)
		{
			MessageBox(IntPtr.Zero, text, title, (uint)type);
		}
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern int MessageBox(IntPtr hWnd, String text, String caption, uint type);
	}
}
