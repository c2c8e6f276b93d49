/*
 * Wraps Desktop Window Manager calls for a WinForms form. ApplyGlassFrame first checks that
 * composition is on, then sets a window attribute on the form's handle and extends the frame into
 * its client area. Two composition checks exist: one marshals the result into a bool, the other
 * into an int that is compared with 1. Both skip the native call and report false when the OS
 * major version is below 6.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ControlResizing
{
	internal static class WindowFrameInterop
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		private struct Margins
		{
			public int Left;

			public int Right;

			public int Top;

			public int Bottom;
		}

		private static bool aeroEnabled;

		private static bool aeroChecked;

		private const int WmNcHitTest = 132;

		private const int CsDropShadow = 131072;

		private const int HtClient = 1;

		private const int HtCaption = 2;

		private const int WsExTopmost = 8;

		private const int WsExStaticEdge = 131072;

		private const int WmNcPaint = 133;

		private const int WmActivateApp = 28;

		[DllImport("dwmapi.dll", EntryPoint = "DwmExtendFrameIntoClientArea")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private static extern int DwmExtendFrameIntoClientArea(nint hWnd, ref Margins margins);

		[DllImport("dwmapi.dll", EntryPoint = "DwmSetWindowAttribute")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private static extern int DwmSetWindowAttribute(nint hWnd, int attribute, ref int value, int size);

		[DllImport("dwmapi.dll", EntryPoint = "DwmIsCompositionEnabled")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private static extern int DwmIsCompositionEnabled(ref int enabled);

		[DllImport("dwmapi.dll", EntryPoint = "DwmIsCompositionEnabled")]
		private static extern int DwmIsCompositionEnabled(out bool enabled);

		[DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
		private static extern nint CreateRoundRectRgn(int left, int top, int right, int bottom, int widthEllipse, int heightEllipse);

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool IsLegacyCompositionEnabled()
		{
			bool enabled = false;
			// The native function is only called when the major version is 6 or above; otherwise
			// enabled stays false.
			if (Environment.OSVersion.Version.Major >= 6)
			{
				DwmIsCompositionEnabled(out enabled);
			}
			return enabled;
		}

		public static void ApplyGlassFrame(Form form)
		{
			// Without composition the form is left unchanged and neither native call is made.
			if (!IsCompositionEnabled())
			{
				return;
			}
			int policy = 2;
			// Reading form.Handle creates the window handle if it does not exist yet.
			DwmSetWindowAttribute(form.Handle, 2, ref policy, 4);
			// Only Bottom is nonzero, so the frame extends one pixel into the client area along
			// the bottom edge.
			Margins margins = new Margins
			{
				Bottom = 1,
				Left = 0,
				Right = 0,
				Top = 0
			};
			DwmExtendFrameIntoClientArea(form.Handle, ref margins);
		}

		private static bool IsCompositionEnabled()
		{
			int enabled = 0;
			if (Environment.OSVersion.Version.Major >= 6)
			{
				DwmIsCompositionEnabled(ref enabled);
			}
			// Any value other than 1 counts as disabled.
			return enabled == 1;
		}
	}
}
