/*
 * Keeps a painted scroll bar in step with a scroll-bar-like target control, matching Maximum,
 * Minimum, LargeChange, SmallChange and Value in both directions. UpdateScrollBar copies the
 * target's values onto the painted bar. Value changes on the painted bar are written back to the
 * target. The target's Scroll event pushes its new value to the painted bar. A shared
 * lockValChange flag stops a value copied from the target from being written back to it.
 */
using System;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    internal class GunaScrollBarPainter : Guna.UI2.Native.WinApi.Win32_NativeWindowExtensions, IDisposable
    {
        private Control target;
        private Control scrollBar;
        private bool lockValChange;

        public override void UpdateScrollBar()
        {
            base.UpdateScrollBar();

            int maximum = GetPropertyValue(target, "Maximum");
            int minimum = GetPropertyValue(target, "Minimum");
            int largeChange = GetPropertyValue(target, "LargeChange");
            int smallChange = GetPropertyValue(target, "SmallChange");
            int value = GetPropertyValue(target, "Value");

            // Range and step sizes are copied before Value, so the new Value is applied once the
            // new range is in place.
            SetProperty(scrollBar, "Maximum", maximum);
            SetProperty(scrollBar, "Minimum", minimum);
            SetProperty(scrollBar, "LargeChange", largeChange);
            SetProperty(scrollBar, "SmallChange", smallChange);
            // Set before copying Value so the resulting change event does not write the same value
            // back to the target. An unchanged value raises no change event to clear it.
            lockValChange = GetPropertyValue(scrollBar, "Value") != value;
            SetProperty(scrollBar, "Value", value);
        }

        protected override void OnScrollingControlValueChanged(EventArgs e)
        {
            // The flag is cleared on every change event, locked or not, so only one event is
            // skipped after each copy from the target.
            if (!lockValChange)
                SetProperty(target, "Value", GetPropertyValue(scrollBar, "Value"));

            lockValChange = false;
            base.OnScrollingControlValueChanged(e);
        }

        public override void AssignHandle(Control ctrl, Control scCtrl, ScrollOrientation location)
        {
            // The second argument is the target and the first is the painted bar.
            target = scCtrl;
            scrollBar = ctrl;

            // Subscribes before the base setup, then calls UpdateScrollBar so the painted bar
            // starts with the target's current values.
            ReflectionHelper.SetEventHandler(this, target, new Action<object, ScrollEventArgs>(TargetScroll).Method, "Scroll", true);
            base.AssignHandle(ctrl, scCtrl, location);

            UpdateScrollBar();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Removes the Scroll handler added in AssignHandle.
            ReflectionHelper.SetEventHandler(this, target, new Action<object, ScrollEventArgs>(TargetScroll).Method, "Scroll", false);
        }

        private void TargetScroll(object sender, ScrollEventArgs e)
        {
            // Uses the same lock as UpdateScrollBar, with e.NewValue as the incoming value.
            lockValChange = GetPropertyValue(scrollBar, "Value") != e.NewValue;
            SetProperty(scrollBar, "Value", e.NewValue);
        }
    }
}
