using System;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    /// <summary>
    /// Mirrors a control's own Minimum, Maximum, LargeChange, SmallChange and Value onto the drawn
    /// bar, and bar changes back onto the control.
    /// </summary>
    internal class GunaScrollBarPainter : GunaScrollPainterBase, IDisposable
    {
        private Control target;
        private Control scrollBar;
        private bool lockValChange;

        public override void Refresh()
        {
            base.Refresh();

            int maximum = GetPropertyValue(target, "Maximum");
            int minimum = GetPropertyValue(target, "Minimum");
            int largeChange = GetPropertyValue(target, "LargeChange");
            int smallChange = GetPropertyValue(target, "SmallChange");
            int value = GetPropertyValue(target, "Value");

            SetPropertyValue(scrollBar, "Maximum", maximum);
            SetPropertyValue(scrollBar, "Minimum", minimum);
            SetPropertyValue(scrollBar, "LargeChange", largeChange);
            SetPropertyValue(scrollBar, "SmallChange", smallChange);
            // Set before copying Value so the resulting change event does not write the same value
            // back to the target.
            lockValChange = true;
            SetPropertyValue(scrollBar, "Value", value);
        }

        protected override void OnSucceededEventHandling(EventArgs e)
        {
            // A change raised by Refresh or TargetScroll skips the write-back once; the flag is
            // then cleared so later user moves reach the target.
            if (!lockValChange)
                SetPropertyValue(target, "Value", GetPropertyValue(scrollBar, "Value"));

            lockValChange = false;
            base.OnSucceededEventHandling(e);
        }

        public override void Paint(Control ctrl, Control scCtrl, ScrollOrientation location)
        {
            target = scCtrl;
            scrollBar = ctrl;

            EventHelper.SetEventHandler(this, target, new Action<object, ScrollEventArgs>(TargetScroll).Method, "Scroll", true);
            base.Paint(ctrl, scCtrl, location);

            Refresh();
        }

        public override void Dispose()
        {
            base.Dispose();
            EventHelper.SetEventHandler(this, target, new Action<object, ScrollEventArgs>(TargetScroll).Method, "Scroll", false);
        }

        private void TargetScroll(object sender, ScrollEventArgs e)
        {
            // The value came from the target, so the echo back to it is suppressed.
            lockValChange = true;
            SetPropertyValue(scrollBar, "Value", e.NewValue);
        }
    }
}
