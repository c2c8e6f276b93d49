/*
 * Wraps user32 scroll functions for WinForms controls: reading and writing a bar's range, page and
 * position, reading window style bits to see which native bars are shown, and moving a control's
 * scroll position by posting thumb-position scroll messages. Every method works on the control's
 * Handle, so calling one creates the window handle if it does not exist yet. Bar index 0 means
 * horizontal and 1 vertical throughout, matching ScrollBarType. Posted messages are handled later,
 * so content scrolls after these methods return, while SetScrollPos moves the thumb at once.
 */
using System.Runtime.InteropServices;

namespace NativeScrolling
{
    internal static class NativeScrollApi
    {
        #region Declarations

        /// <summary>
        /// All is 0x10 | 0x1 | 0x2 | 0x4 = 0x17, so reads and writes cover range, page, position
        /// and track position but not DisableNoScroll.
        /// </summary>
        private enum ScrollInfoMask : uint
        {
            Range = 0x0001,
            Page = 0x0002,
            Position = 0x0004,
            DisableNoScroll = 0x0008,
            TrackPosition = 0x0010,
            All = TrackPosition | Range | Page | Position
        }

        /// <summary>
        /// Values are passed straight as the native bar argument; Control targets a control that is
        /// itself a scroll bar, and Both addresses both bars.
        /// </summary>
        public enum ScrollBarType
        {
            Horizontal = 0,
            Vertical = 1,
            Control = 2,
            Both = 3
        }

        /// <summary>
        /// Field order and types mirror the native SCROLLINFO layout, seven 4-byte fields for 28
        /// bytes; Size must hold that byte count before each native call.
        /// </summary>
        public struct ScrollInfo
        {
            public int Size;
            public uint Mask;
            public int Minimum;
            public int Maximum;
            public int Page;
            public int Position;
            public int TrackPosition;
        }

        public struct ScrollBarState
        {
            /// <summary>
            /// IsVisible and Visible share _isVisible, and IsEnabled and Enabled share _isEnabled,
            /// so setting one name changes the other.
            /// </summary>
            private int _minimum, _maximum, _largeChange, _smallChange, _value;
            private bool _isVisible, _isEnabled;

            public int Minimum { readonly get => _minimum; set => _minimum = value; }
            public int Maximum { readonly get => _maximum; set => _maximum = value; }
            public int LargeChange { readonly get => _largeChange; set => _largeChange = value; }
            public int SmallChange { readonly get => _smallChange; set => _smallChange = value; }
            public int Value { readonly get => _value; set => _value = value; }
            public bool IsVisible { readonly get => _isVisible; set => _isVisible = value; }
            public bool IsEnabled { readonly get => _isEnabled; set => _isEnabled = value; }
            public bool Visible { readonly get => _isVisible; set => _isVisible = value; }
            public bool Enabled { readonly get => _isEnabled; set => _isEnabled = value; }
        }

        /// <summary>
        /// Line and page codes repeat across axes, with LineUp equal to LineLeft and PageDown to
        /// PageRight, because the message type decides the direction.
        /// </summary>
        public const int ScrollLineDown = 1;

        public const int ScrollLineUp = 0;

        public const int ScrollPageDown = 3;

        public const int ScrollPageUp = 2;

        /// <summary>
        /// The style flags are single bits, 2^20 for horizontal and 2^21 for vertical, tested
        /// against the value read at WindowStyleIndex.
        /// </summary>
        public const int HorizontalScrollStyle = 1048576;

        /// <summary>
        /// Message ids are unsigned here but cast to int when passed to PostMessage.
        /// </summary>
        public const uint WmHScroll = 276;

        public const uint WmVScroll = 277;

        public const uint WmMouseWheel = 522;

        public const int ScrollLineLeft = 0;

        public const int ScrollLineRight = 1;

        public const int ScrollPageLeft = 2;

        public const int ScrollPageRight = 3;

        /// <summary>
        /// ScrollToTop and ScrollTop are both 6, and ScrollToBottom and ScrollBottom both 7;
        /// ScrollEnd, 8, is the end-of-scroll code, not a move to the bottom.
        /// </summary>
        public const int ScrollToTop = 6;

        public const int ScrollTop = 6;

        public const int ScrollEnd = 8;

        public const int ScrollToBottom = 7;

        public const int ScrollBottom = 7;

        public const int VerticalScrollStyle = 2097152;

        /// <summary>
        /// Index -16 makes GetWindowLong return the window style.
        /// </summary>
        public const int WindowStyleIndex = -16;

        [DllImport("user32.dll")]
        public static extern int ShowScrollBar(nint hWnd, int wBar, int bShow);

        /// <summary>
        /// Binds PostMessageA with an int message id; PostMessageA below binds the same export with
        /// a uint id. Both queue the message and return without waiting.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessageA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool PostMessage(nint hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool GetScrollInfo(nint hWnd, int fnBar, ref ScrollInfo scrollInfo);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SetScrollInfo(nint hWnd, int fnBar, ref ScrollInfo scrollInfo, int redraw);

        /// <summary>
        /// Unlike the posting calls, SendMessage waits until the window has handled the message.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern nint SendMessage(nint hWnd, uint msg, nint wParam, nint lParam);

        [DllImport("User32.Dll")]
        public static extern bool PostMessageA(nint hWnd, uint msg, int wParam, int lParam);

        /// <summary>
        /// Moves only the thumb, not the content, and returns the previous position; redraw true
        /// repaints the bar.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetScrollPos(nint hWnd, int bar, int position, bool redraw);

        [DllImport("user32.dll")]
        public static extern int GetScrollPos(nint hWnd, int bar);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(nint hWnd, int index);

        #endregion

        #region Methods

        /// <summary>
        /// Size and Mask are set before the call because the native side reads them. The Boolean
        /// result is ignored, so a failed read returns zeros in the range and position fields.
        /// </summary>
        public static ScrollInfo GetScrollInfoFor(System.Windows.Forms.Control control, System.Windows.Forms.ScrollOrientation orientation)
        {
            ScrollInfo info = new();
            info.Size = Marshal.SizeOf(info);
            info.Mask = (uint)ScrollInfoMask.All;
            if (orientation == System.Windows.Forms.ScrollOrientation.HorizontalScroll)
                GetScrollInfo(control.Handle, 0, ref info);
            if (orientation == System.Windows.Forms.ScrollOrientation.VerticalScroll)
                GetScrollInfo(control.Handle, 1, ref info);
            return info;
        }

        /// <summary>
        /// With page 10 on range 0 to 99, Windows clamps position to at most 90. TrackPosition is
        /// zeroed but ignored on writes, and redraw 1 repaints the bar.
        /// </summary>
        public static void SetScrollInfoFor(System.Windows.Forms.Control control, int minimum, int maximum, int page, int position, ScrollBarType scrollBarType)
        {
            ScrollInfo info = new();
            info.Size = Marshal.SizeOf(info);
            info.Mask = (uint)ScrollInfoMask.All;
            info.Minimum = minimum;
            info.Maximum = maximum;
            info.Page = page;
            info.Position = position;
            info.TrackPosition = 0;
            SetScrollInfo(control.Handle, (int)scrollBarType, ref info, 1);
        }

        /// <summary>
        /// For example, a style with both bits set, 0x300000, gives Both; a style with neither
        /// gives None.
        /// </summary>
        public static System.Windows.Forms.ScrollBars GetVisibleScrollBars(System.Windows.Forms.Control control)
        {
            int style = GetWindowLong(control.Handle, WindowStyleIndex);
            bool horizontal = (style & HorizontalScrollStyle) != 0;
            bool vertical = (style & VerticalScrollStyle) != 0;

            if (horizontal && vertical)
                return System.Windows.Forms.ScrollBars.Both;

            if (horizontal)
                return System.Windows.Forms.ScrollBars.Horizontal;

            if (vertical)
                return System.Windows.Forms.ScrollBars.Vertical;

            return System.Windows.Forms.ScrollBars.None;
        }

        /// <summary>
        /// wParam packs SB_THUMBPOSITION (4) in the low word and the target position in the high
        /// word. For value 10 that gives 4 + 10 * 65536 = 655364. From value 32768 up the product
        /// wraps into the sign bit, leaving the same high word. PostMessage queues the message and
        /// returns before the control scrolls.
        /// </summary>
        public static void PostScrollMessage(System.Windows.Forms.Control control, int value, System.Windows.Forms.ScrollOrientation orientation)
        {
            // Any other orientation posts nothing.
            if (orientation == System.Windows.Forms.ScrollOrientation.HorizontalScroll)
                PostMessage(control.Handle, (int)WmHScroll, unchecked(4 + (value * 65536)), 0);
            else if (orientation == System.Windows.Forms.ScrollOrientation.VerticalScroll)
                PostMessage(control.Handle, (int)WmVScroll, unchecked(4 + (value * 65536)), 0);
        }

        /// <summary>
        /// The same packed wParam as PostScrollMessage is built here, and the bar's thumb is set to
        /// the value.
        /// </summary>
        public static void SyncScrollThumb(System.Windows.Forms.Control control, int value, System.Windows.Forms.ScrollOrientation orientation)
        {
            // The thumb is set immediately, while the posted message scrolls the content only when
            // the queue is processed, so the two can differ briefly.
            if (orientation == System.Windows.Forms.ScrollOrientation.HorizontalScroll)
            {
                _ = PostMessageA(control.Handle, WmHScroll, unchecked(4 + (65536 * value)), 0);
                _ = SetScrollPos(control.Handle, (int)ScrollBarType.Horizontal, value, true);
            }
            else if (orientation == System.Windows.Forms.ScrollOrientation.VerticalScroll)
            {
                _ = PostMessageA(control.Handle, WmVScroll, unchecked(4 + (65536 * value)), 0);
                _ = SetScrollPos(control.Handle, (int)ScrollBarType.Vertical, value, true);
            }
        }

        /// <summary>
        /// Performs the same posting and thumb update as SyncScrollThumb, but accepts only a
        /// RichTextBox.
        /// </summary>
        public static void SyncRichTextBoxScroll(System.Windows.Forms.RichTextBox control, int value, System.Windows.Forms.ScrollOrientation orientation)
        {
            if (orientation == System.Windows.Forms.ScrollOrientation.HorizontalScroll)
            {
                _ = PostMessageA(control.Handle, WmHScroll, unchecked(4 + (65536 * value)), 0);
                _ = SetScrollPos(control.Handle, (int)ScrollBarType.Horizontal, value, true);
            }
            else if (orientation == System.Windows.Forms.ScrollOrientation.VerticalScroll)
            {
                _ = PostMessageA(control.Handle, WmVScroll, unchecked(4 + (65536 * value)), 0);
                _ = SetScrollPos(control.Handle, (int)ScrollBarType.Vertical, value, true);
            }
        }

        /// <summary>
        /// Performs the same posting and thumb update as SyncScrollThumb, but accepts only a
        /// TreeView.
        /// </summary>
        public static void SyncTreeViewScroll(System.Windows.Forms.TreeView control, int value, System.Windows.Forms.ScrollOrientation orientation)
        {
            if (orientation == System.Windows.Forms.ScrollOrientation.HorizontalScroll)
            {
                _ = PostMessageA(control.Handle, WmHScroll, unchecked(4 + (65536 * value)), 0);
                _ = SetScrollPos(control.Handle, (int)ScrollBarType.Horizontal, value, true);
            }
            else if (orientation == System.Windows.Forms.ScrollOrientation.VerticalScroll)
            {
                _ = PostMessageA(control.Handle, WmVScroll, unchecked(4 + (65536 * value)), 0);
                _ = SetScrollPos(control.Handle, (int)ScrollBarType.Vertical, value, true);
            }
        }

        /// <summary>
        /// A null control yields 0 without touching a handle, and any orientation other than
        /// horizontal reads the vertical bar. It reads the thumb, so it reflects a SyncScrollThumb
        /// value right away.
        /// </summary>
        public static int GetScrollPosition(this System.Windows.Forms.Control control, System.Windows.Forms.ScrollOrientation orientation) => control is null ? 0 : GetScrollPos(control.Handle, orientation == System.Windows.Forms.ScrollOrientation.HorizontalScroll ? 0 : 1);

        #endregion
    }
}
