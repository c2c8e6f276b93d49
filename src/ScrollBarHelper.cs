/*
 * Reads and drives the native scroll bars of Windows Forms controls through user32 calls, always
 * addressing the control by its Handle. GetScrollInformation fills a SCROLLINFO with every field,
 * and the GetScrollInfo overload copies that into the managed ScrollBarState. SetScrollInformation
 * writes range, page and position back in one call and asks for a redraw. GetVisibleScrollBars
 * reads the window style bits. The ScrollTo family first moves the thumb with SetScrollPos, then
 * posts a thumb-position scroll message so the control's own handler can scroll its content to
 * match.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal static class ScrollBarHelper
{
    /// <summary>
    /// Values equal the SB_HORZ, SB_VERT, SB_CTL and SB_BOTH constants below, so
    /// SetScrollInformation can cast a member straight to the int bar argument.
    /// </summary>
    public enum ScrollBarDirection : int
    {
        SB_HORZ = 0,
        SB_VERT = 1,
        SB_CTL = 2,
        SB_BOTH = 3,
    }

    private enum ScrollInfoMask : uint
    {
        SIF_RANGE = 1,
        SIF_PAGE = 2,
        SIF_POS = 4,
        SIF_DISABLENOSCROLL = 8,
        SIF_TRACKPOS = 16,
        /// <summary>
        /// SIF_DISABLENOSCROLL is left out, so SIF_ALL is 1 | 2 | 4 | 16 = 23.
        /// </summary>
        SIF_ALL = SIF_RANGE | SIF_PAGE | SIF_POS | SIF_TRACKPOS
    }

    /// <summary>
    /// Index passed to GetWindowLong to read the window style, which GetVisibleScrollBars tests
    /// against the two scroll bar bits.
    /// </summary>
    public const int GWL_STYLE = -16;

    public const int WS_VSCROLL = 2097152;

    public const int WS_HSCROLL = 1048576;

    /// <summary>
    /// WM_HSCROLL and WM_VSCROLL carry a scroll request code in the low word of wParam; the posting
    /// methods below put the thumb-position code 4 there.
    /// </summary>
    public const uint WM_HSCROLL = 276;

    public const uint WM_VSCROLL = 277;

    public const uint WM_MOUSEWHEEL = 522;

    /// <summary>
    /// Bar identifiers (SB_HORZ, SB_VERT, SB_CTL, SB_BOTH) and scroll request codes share numbers,
    /// so SB_HORZ and SB_LINEUP are both 0. Which meaning applies depends only on the parameter the
    /// value is passed to.
    /// </summary>
    public const int SB_HORZ = 0;

    public const int SB_LINEUP = 0;

    public const int SB_LINEDOWN = 1;

    public const int SB_VERT = 1;

    public const int SB_PAGEUP = 2;

    public const int SB_CTL = 2;

    public const int SB_PAGEDOWN = 3;

    public const int SB_BOTH = 3;

    /// <summary>
    /// SB_TOP and SB_LEFT are both 6, and SB_BOTTOM and SB_RIGHT are both 7, because one request
    /// code serves either orientation.
    /// </summary>
    public const int SB_TOP = 6;

    public const int SB_LEFT = 6;

    public const int SB_BOTTOM = 7;

    public const int SB_RIGHT = 7;

    public const int SB_ENDSCROLL = 8;

    [DllImport("user32.dll")]
    public static extern int ShowScrollBar(
        IntPtr hWnd,
        int wBar,
        int bShow);

    /// <summary>
    /// Binds the ANSI entry point with plain int message and parameters. The call queues the
    /// message and returns without waiting for the control to handle it.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "PostMessageA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
    public static extern bool PostMessage(
        IntPtr hWnd,
        int msg,
        int wParam,
        int lParam);

    [DllImport("user32.dll", SetLastError = true)]
    public static extern bool GetScrollInfo(
        IntPtr hWnd,
        int fnBar,
        ref SCROLLINFO lpsi);

    [DllImport("user32.dll", SetLastError = true)]
    public static extern bool SetScrollInfo(
        IntPtr hWnd,
        int fnBar,
        ref SCROLLINFO lpsi,
        int fRedraw);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr SendMessage(
        IntPtr hWnd,
        uint msg,
        IntPtr wParam,
        IntPtr lParam);

    /// <summary>
    /// The same import for callers that pass the scroll request as plain ints.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr SendMessage(
        IntPtr hWnd,
        int msg,
        int wParam,
        int lParam);

    /// <summary>
    /// Same native entry point as PostMessage, but takes the message as uint so the WM_ constants
    /// need no cast.
    /// </summary>
    [DllImport("User32.Dll", EntryPoint = "PostMessageA")]
    public static extern bool PostScrollMessage(
        IntPtr hWnd,
        uint msg,
        int wParam,
        int lParam);

    [DllImport("user32.dll")]
    public static extern int SetScrollPos(
        IntPtr hWnd,
        int nBar,
        int nPos,
        bool bRedraw);

    [DllImport("user32.dll")]
    public static extern int GetScrollPos(
        IntPtr hWnd,
        int nBar);

    [DllImport("user32.dll", SetLastError = true)]
    private static extern int GetWindowLong(
        IntPtr hWnd,
        int nIndex);

    /// <summary>
    /// GetScrollInfo fills every field here except Visible and Enabled, so those stay false unless
    /// a caller sets them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ScrollBarState
    {
        private int minimum;

        private int maximum;

        private int pageSize;

        private int position;

        private int trackPosition;

        private bool visible;

        private bool enabled;

        public int Minimum
        {
            get
            {
                return this.minimum;
            }

            set
            {
                this.minimum = value;
            }
        }

        public int Maximum
        {
            get
            {
                return this.maximum;
            }

            set
            {
                this.maximum = value;
            }
        }

        public int PageSize
        {
            get
            {
                return this.pageSize;
            }

            set
            {
                this.pageSize = value;
            }
        }

        public int Position
        {
            get
            {
                return this.position;
            }

            set
            {
                this.position = value;
            }
        }

        public int TrackPosition
        {
            get
            {
                return this.trackPosition;
            }

            set
            {
                this.trackPosition = value;
            }
        }

        public bool Visible
        {
            get
            {
                return this.visible;
            }

            set
            {
                this.visible = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return this.enabled;
            }

            set
            {
                this.enabled = value;
            }
        }

        /// <summary>
        /// LargeChange and Value are read-only aliases for the page size and the position.
        /// </summary>
        public int LargeChange => this.pageSize;

        public int Value => this.position;
    }

    /// <summary>
    /// Field order and sizes follow the native SCROLLINFO layout, seven 4-byte fields for 28 bytes
    /// in all. cbSize must hold that size before the struct is passed to user32.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SCROLLINFO
    {
        public int cbSize;

        public uint fMask;

        public int nMin;

        public int nMax;

        public int nPage;

        public int nPos;

        public int nTrackPos;
    }

    public static SCROLLINFO GetScrollInformation(
        Control control,
        ScrollOrientation orientation)
    {
        var scrollInfo = new SCROLLINFO();
        // Windows checks cbSize to know which struct layout it has been given, so it is set before
        // the call.
        scrollInfo.cbSize = Marshal.SizeOf(scrollInfo);

        // The mask selects which fields Windows fills. SIF_ALL requests range, page, position and
        // track position together.
        scrollInfo.fMask = (uint)ScrollInfoMask.SIF_ALL;
        // Only VerticalScroll selects SB_VERT; any other orientation reads the horizontal bar.
        GetScrollInfo(
            control.Handle,
            (orientation == ScrollOrientation.VerticalScroll) ? SB_VERT : SB_HORZ,
            ref scrollInfo);

        return scrollInfo;
    }

    /// <summary>
    /// The control's scroll range, page and positions as a ScrollBarState.
    /// </summary>
    public static ScrollBarState GetScrollInfo(
        Control control,
        ScrollOrientation orientation)
    {
        SCROLLINFO info = GetScrollInformation(control, orientation);
        // nTrackPos is the thumb position while dragging, which can differ from nPos during a
        // drag.
        return new ScrollBarState { Minimum = info.nMin, Maximum = info.nMax, PageSize = info.nPage, Position = info.nPos, TrackPosition = info.nTrackPos };
    }

    /// <summary>
    /// A text box's WordWrap; false for any other control.
    /// </summary>
    public static bool GetWordWrap(
        Control control)
    {
        return control is TextBoxBase textBox && textBox.WordWrap;
    }

    public static void SetScrollInformation(
        Control control,
        int minimum,
        int maximum,
        int pageSize,
        int position,
        ScrollBarDirection direction)
    {
        // Unlike GetScrollInformation, this takes a ScrollBarDirection, so SB_CTL or SB_BOTH can
        // also be passed through.
        var scrollInfo = new SCROLLINFO();
        scrollInfo.cbSize = Marshal.SizeOf(scrollInfo);

        // All four values are written together, so range, page and position are replaced in one
        // call. For example, minimum 0, maximum 99 and page 10 let the thumb reach positions 0 to
        // 90.
        scrollInfo.fMask = (uint)ScrollInfoMask.SIF_ALL;
        scrollInfo.nMin = minimum;
        scrollInfo.nMax = maximum;
        scrollInfo.nPage = pageSize;
        scrollInfo.nPos = position;
        scrollInfo.nTrackPos = 0;

        // The last argument 1 asks Windows to redraw the bar after the change.
        SetScrollInfo(
            control.Handle,
            (int)direction,
            ref scrollInfo,
            1);
    }

    public static ScrollBars GetVisibleScrollBars(
        Control control)
    {
        // Reads the style bits instead of asking the control, so the answer reflects the native
        // window's current state.
        int windowLong = GetWindowLong(
            control.Handle,
            GWL_STYLE);

        // A style containing both bits maps to ScrollBars.Both, a style with neither maps to None,
        // and a single bit picks its own orientation.
        bool horzSB = (windowLong & WS_HSCROLL) != 0;
        bool vertSB = (windowLong & WS_VSCROLL) != 0;

        if (horzSB)
        {
            return vertSB ? ScrollBars.Both : ScrollBars.Horizontal;
        }

        return vertSB ? ScrollBars.Vertical : ScrollBars.None;
    }

    /// <summary>
    /// Posts the scroll request without moving the thumb first, so the control alone acts on the
    /// message. wParam is built as 4 in the low word plus position times 65536 in the high word.
    /// For example, position 10 gives 4 + 655360 = 655364.
    /// </summary>
    public static void PostScroll(
        Control control,
        int position,
        ScrollOrientation orientation)
    {
        if (orientation == ScrollOrientation.HorizontalScroll)
        {
            PostMessage(
                control.Handle,
                (int)WM_HSCROLL,
                unchecked(4 + (65536 * position)),
                0);
        }
        else
        {
            PostMessage(
                control.Handle,
                (int)WM_VSCROLL,
                unchecked(4 + (65536 * position)),
                0);
        }
    }

    public static void ScrollTo(
        Control control,
        int position,
        ScrollOrientation orientation)
    {
        if (orientation == ScrollOrientation.HorizontalScroll)
        {
            // The thumb is moved and redrawn first, and the posted message then carries the same
            // position to the control's scroll handler. The message is queued, so the content
            // scrolls after this method returns.
            SetScrollPos(
                control.Handle,
                SB_HORZ,
                position,
                true);

            PostScrollMessage(
                control.Handle,
                WM_HSCROLL,
                unchecked(4 + (65536 * position)),
                0);
        }
        else
        {
            SetScrollPos(
                control.Handle,
                SB_VERT,
                position,
                true);

            PostScrollMessage(
                control.Handle,
                WM_VSCROLL,
                unchecked(4 + (65536 * position)),
                0);
        }
    }

    /// <summary>
    /// Runs the same SetScrollPos-then-post sequence as ScrollTo, but accepts only a RichTextBox.
    /// </summary>
    public static void ScrollRichTextBoxTo(
        RichTextBox control,
        int position,
        ScrollOrientation orientation)
    {
        if (orientation == ScrollOrientation.HorizontalScroll)
        {
            SetScrollPos(
                control.Handle,
                SB_HORZ,
                position,
                true);

            PostScrollMessage(
                control.Handle,
                WM_HSCROLL,
                unchecked(4 + (65536 * position)),
                0);
        }
        else
        {
            SetScrollPos(
                control.Handle,
                SB_VERT,
                position,
                true);

            PostScrollMessage(
                control.Handle,
                WM_VSCROLL,
                unchecked(4 + (65536 * position)),
                0);
        }
    }

    /// <summary>
    /// Runs the same SetScrollPos-then-post sequence as ScrollTo, but accepts only a TreeView.
    /// </summary>
    public static void ScrollTreeViewTo(
        TreeView control,
        int position,
        ScrollOrientation orientation)
    {
        if (orientation == ScrollOrientation.HorizontalScroll)
        {
            SetScrollPos(
                control.Handle,
                SB_HORZ,
                position,
                true);
            PostScrollMessage(
                control.Handle,
                WM_HSCROLL,
                unchecked(4 + (65536 * position)),
                0);
        }
        else
        {
            SetScrollPos(
                control.Handle,
                SB_VERT,
                position,
                true);

            PostScrollMessage(
                control.Handle,
                WM_VSCROLL,
                unchecked(4 + (65536 * position)),
                0);
        }
    }

    /// <summary>
    /// Extension method that returns 0 for a null control instead of touching a handle. Only
    /// HorizontalScroll reads the horizontal bar; any other orientation reads the vertical one.
    /// </summary>
    public static int GetScrollPosition(
        this Control control,
        ScrollOrientation orientation)
    {
        if (control == null)
        {
            return 0;
        }

        return GetScrollPos(
            control.Handle,
            orientation == ScrollOrientation.HorizontalScroll ? SB_HORZ : SB_VERT);
    }
}
