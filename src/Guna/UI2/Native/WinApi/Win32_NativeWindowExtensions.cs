/*
 * Mirrors a native control's scrolling onto a separate scroll-bar control by subclassing the
 * native control's window and linking the two through reflection. AssignHandle must be called
 * first: it stores both controls, subclasses the native one, creates the refresh timer and hooks
 * events, including the scroll bar's Scroll and ValueChanged. Size, visibility and font changes,
 * timer ticks and, for a ListView, certain window messages all go through UpdateScrollBarIfValid
 * to the virtual UpdateScrollBar, which derived classes fill in. Scroll-bar movements reach
 * derived classes through the OnScrollingControl hooks unless they came from wheel forwarding.
 * Disposing either control unhooks everything and releases the handle.
 */
using Guna.UI2.WinForms;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Guna.UI2.Native.WinApi
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    internal class Win32_NativeWindowExtensions : NativeWindow
    {
        /// <summary>
        /// WndProc compares incoming messages with these IDs. For a ListView, a scroll or an item
        /// insert or delete can change the scroll range, so each of them triggers a refresh.
        /// </summary>
        private const uint WM_VSCROLL = 0x115;
        private const uint WM_HSCROLL = 0x114;
        private const uint LVM_FIRST = 0x1000;
        private const uint LVM_INSERTITEMA = 0x1007;
        private const uint LVM_INSERTITEMW = 0x104D;
        private const uint LVM_DELETEITEM = 0x1008;
        private const uint LVM_DELETEALLITEMS = 0x1009;
        private Control associatedControl;
        private Control scrollingControl;
        private bool disposed;
        private ScrollOrientation scrollOrientation;
        private Timer valueChangedTimer;
        /// <summary>
        /// Set when a wheel event is forwarded to the scroll bar, so that the Scroll and
        /// ValueChanged events it causes are not passed on to derived classes as user scrolls.
        /// </summary>
        private bool scrolledByWheel;

        /// <summary>
        /// Does nothing until AssignHandle has created the timer. While started, the timer calls
        /// UpdateScrollBarIfValid on every tick until it is stopped, and the interval is set again
        /// on each start.
        /// </summary>
        internal void StartValueChangedTimer(bool start, int intervalMS = 300)
        {
            if (valueChangedTimer != null)
            {
                if (start)
                {
                    valueChangedTimer.Interval = intervalMS;
                    valueChangedTimer.Start();
                }
                else
                {
                    valueChangedTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Orientation is set before the event wiring because it decides whether the wheel handler
        /// is attached. Reading associatedControl.Handle makes sure a window exists to subclass.
        /// </summary>
        public virtual void AssignHandle(Control scrollingControl, Control associatedControl, ScrollOrientation scrollOrientation)
        {
            this.Orientation = scrollOrientation;
            this.associatedControl = associatedControl;
            this.scrollingControl = scrollingControl;
            this.AssignHandle(associatedControl.Handle);
            valueChangedTimer = new Timer();

            valueChangedTimer.Interval = 300;
            valueChangedTimer.Tick += ValueChangedTimer_Tick;

            this.associatedControl.SizeChanged += AssociatedControl_SizeChanged;
            this.associatedControl.VisibleChanged += AssociatedControl_SizeChanged;
            this.associatedControl.FontChanged += AssociatedControl_SizeChanged;
            this.associatedControl.SizeChanged += AssociatedControl_SizeChanged;

            this.associatedControl.Disposed += Control_Disposed;
            this.scrollingControl.Disposed += Control_Disposed;

            if (Orientation == ScrollOrientation.VerticalScroll)
                this.associatedControl.MouseWheel += AssociatedControl_MouseWheel;

            // The scroll-bar events are attached by name through reflection, because
            // scrollingControl is typed only as Control. The true flag here pairs with the false
            // flag in Dispose, which detaches the same handlers.
            ReflectionHelper.SetEventHandler(this, this.scrollingControl, new System.Action<object, ScrollEventArgs>(scrollingControl_Scroll).Method, "Scroll", true);
            ReflectionHelper.SetEventHandler(this, this.scrollingControl, new System.Action<object, EventArgs>(scrollingControl_ValueChanged).Method, "ValueChanged", true);

            // Runs after every handler is wired, so derived classes can rely on the full link
            // being in place.
            OnControlAssociatedControl(EventArgs.Empty);
        }

        protected virtual void OnControlAssociatedControl(EventArgs e) { }

        /// <summary>
        /// Unhooking is wrapped in a catch-all because either control may already be mid-disposal;
        /// disposed is set first so WndProc ignores later messages, and the handle is released.
        /// </summary>
        public virtual void Dispose()
        {
            disposed = true;

            try
            {
                valueChangedTimer?.Dispose();
                if (scrollingControl != null)
                {
                    this.scrollingControl.Disposed -= Control_Disposed;
                    ReflectionHelper.SetEventHandler(this, this.scrollingControl, new System.Action<object, ScrollEventArgs>(scrollingControl_Scroll).Method, "Scroll", false);
                    ReflectionHelper.SetEventHandler(this, this.scrollingControl, new System.Action<object, EventArgs>(scrollingControl_ValueChanged).Method, "ValueChanged", false);
                }

                if (associatedControl != null)
                {
                    associatedControl.Disposed -= Control_Disposed;
                    associatedControl.MouseWheel -= AssociatedControl_MouseWheel;
                    associatedControl.SizeChanged -= AssociatedControl_SizeChanged;
                    associatedControl.VisibleChanged -= AssociatedControl_SizeChanged;
                    associatedControl.FontChanged -= AssociatedControl_SizeChanged;
                    associatedControl.SizeChanged -= AssociatedControl_SizeChanged;
                }

                // The control stops being subclassed, so it no longer routes messages here.
                ReleaseHandle();
            }
            catch
            { }
        }

        /// <summary>
        /// Either control's disposal triggers this, so Dispose may run once for each control.
        /// Removing handlers that are already gone is harmless, and the catch-all in Dispose
        /// absorbs any other failure.
        /// </summary>
        private void Control_Disposed(object sender, EventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// Calls the scroll bar's protected OnMouseWheel through reflection, so the bar moves with
        /// the wheel. The flag is set first so the resulting events are not reported back as user
        /// scrolls.
        /// </summary>
        private void AssociatedControl_MouseWheel(object sender, MouseEventArgs e)
        {
            if (IsScrollingControlAlive)
            {
                scrolledByWheel = true;
                if (Orientation == ScrollOrientation.VerticalScroll)
                {
                    ReflectionHelper.InvokeMethod(this.scrollingControl, "OnMouseWheel", new object[] { e });
                }
            }
        }

        internal void AssociatedControl_SizeChanged(object sender, EventArgs e)
            => UpdateScrollBarIfValid();

        /// <summary>
        /// A control that has been removed from its parent counts as not alive, just like a
        /// disposed one.
        /// </summary>
        protected bool IsScrollingControlAlive
            => scrollingControl != null && !scrollingControl.IsDisposed && scrollingControl.Parent != null;

        protected bool IsValidOnAssociatedControl
            => associatedControl != null && !associatedControl.IsDisposed && associatedControl.Parent != null;

        protected bool ScrollingControlValid
            => IsValidOnAssociatedControl && IsScrollingControlAlive;

        /// <summary>
        /// Reads the native scroll state of the associated control for the current orientation.
        /// </summary>
        protected NativeScrolling.NativeScrollApi.ScrollInfo GetScrollProperties()
            => NativeScrolling.NativeScrollApi.GetScrollInfoFor(associatedControl, Orientation);

        protected virtual ScrollOrientation Orientation
        {
            get => scrollOrientation;
            private set => scrollOrientation = value;
        }

        protected virtual bool ShowNativeScrollBars => true;

        /// <summary>
        /// The wheel flag is cleared after every Scroll event, whether or not the controls are
        /// valid, so it affects at most the events of one wheel step.
        /// </summary>
        private void scrollingControl_Scroll(object sender, ScrollEventArgs e)
        {
            if (ScrollingControlValid)
            {
                if (!scrolledByWheel)
                    OnScrollingControlScroll(e);
            }

            scrolledByWheel = false;
        }

        protected virtual void OnScrollingControlScroll(ScrollEventArgs e) { }

        /// <summary>
        /// While both controls are valid this handler leaves the wheel flag as it is, so in that
        /// case only the Scroll handler clears it.
        /// </summary>
        private void scrollingControl_ValueChanged(object sender, EventArgs e)
        {
            if (ScrollingControlValid)
            {
                if (!scrolledByWheel)
                    OnScrollingControlValueChanged(e);
            }
            else
            {
                scrolledByWheel = false;
            }
        }

        protected virtual void OnScrollingControlValueChanged(EventArgs e) { }

        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            // The base call comes first so the control has already applied the message, such as an
            // inserted item, before the scroll state is read.
            base.WndProc(ref m);
            if (disposed)
                return;

            // Applied after every message because the control may show its native bars again while
            // it handles messages.
            if (!ShowNativeScrollBars)
                NativeScrolling.NativeScrollApi.ShowScrollBar(Handle, 3, 0);

            // Only a ListView refreshes on messages. Other controls rely on the size, visibility
            // and font events and on the timer.
            if (!(associatedControl is ListView))
                return;

            if (m.Msg == WM_VSCROLL || m.Msg == WM_HSCROLL
                || m.Msg == LVM_INSERTITEMA || m.Msg == LVM_INSERTITEMW
                || m.Msg == LVM_DELETEITEM || m.Msg == LVM_DELETEALLITEMS)
            {
                UpdateScrollBarIfValid();
            }
        }

        private void UpdateScrollBarIfValid()
        {
            if (ScrollingControlValid)
                UpdateScrollBar();
        }

        /// <summary>
        /// Left empty. Derived classes override it to copy the native scroll state onto the scroll
        /// bar.
        /// </summary>
        public virtual void UpdateScrollBar() { }

        /// <summary>
        /// These setters look the property up by name through TypeDescriptor, so they work on any
        /// scroll-bar type that has that property, and they throw ArgumentException if it is
        /// missing.
        /// </summary>
        internal void SetScrollMaximum(int maximum)
            => SetProperty(scrollingControl, "Maximum", maximum);

        internal void SetScrollMinimum(int minimum)
            => SetProperty(scrollingControl, "Minimum", minimum);

        internal void SetScrollSmallChange(int smallChange)
            => SetProperty(scrollingControl, "SmallChange", smallChange);

        internal void SetScrollLargeChange(int largeChange)
            => SetProperty(scrollingControl, "LargeChange", largeChange);

        internal void SetScrollValue(int value)
            => SetProperty(scrollingControl, "Value", value);

        /// <summary>
        /// In a RichTextBox, a vertical position is multiplied by the font height before syncing.
        /// For example, position 5 with a 16-pixel font becomes 80. Horizontal positions are passed
        /// through unchanged.
        /// </summary>
        internal void SetScrollPosition(int position)
        {
            if (associatedControl is RichTextBox associatedRichTextBox)
            {
                if (Orientation != ScrollOrientation.HorizontalScroll)
                    position = position * associatedRichTextBox.Font.Height;
                NativeScrolling.NativeScrollApi.SyncRichTextBoxScroll(associatedRichTextBox, position, Orientation);
            }
            else
            {
                NativeScrolling.NativeScrollApi.SyncScrollThumb(associatedControl, position, Orientation);
            }
        }

        /// <summary>
        /// Scales the offset by the ratio of the tracker length to the content height and rounds
        /// the result. For example, an offset of 200, a tracker of 100 and content of 800 give
        /// round(20000 / 800) = 25. An offset of zero or less returns 0.
        /// </summary>
        internal int GetTrackLength(float offsetLength, float trackerLength, float listRecordsH)
        {
            if (offsetLength <= 0)
                return 0;

            return (int)Math.Round((offsetLength * trackerLength) / listRecordsH);
        }

        /// <summary>
        /// Uses plain reflection, not TypeDescriptor. Unboxing the value as int throws if the
        /// property holds another type.
        /// </summary>
        internal static int GetPropertyValue(object target, string prop)
        {
            var method = target.GetType().GetProperty(prop);
            if (null == method)
                throw new ArgumentException("Matching " + prop + " property not found!", prop);
            return (int)method.GetValue(target, null);
        }

        internal static void SetProperty(object target, string prop, int value)
        {
            var method = TypeDescriptor.GetProperties(target)[prop];
            if (null == method)
                throw new ArgumentException("Matching " + prop + " property not found!", prop);
            method.SetValue(target, value);
        }

        /// <summary>
        /// Each tick refreshes the scroll bar, subject to the same validity checks as the event
        /// paths.
        /// </summary>
        private void ValueChangedTimer_Tick(object sender, EventArgs e)
            => UpdateScrollBarIfValid();
    }
}
