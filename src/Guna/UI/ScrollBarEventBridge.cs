/*
 * Connects a scrollbar control to the control it should scroll by choosing a helper class from the
 * target's runtime type and handing both controls and the scroll direction to that helper. The
 * bridge holds one helper at a time and releases it on Dispose. A hint text box is checked first
 * and bound through its inner text box. A target that matches no case gets no helper, and the
 * bridge then does nothing.
 */
using Guna.UI.WinForms;
using Guna.UI2.WinForms;
using System;
using System.Windows.Forms;

namespace Guna.UI
{
    class ScrollBarEventBridge : IDisposable
    {
        Guna.UI2.Native.WinApi.Win32_NativeWindowExtensions _cs;
        public ScrollBarEventBridge(HScrollBar origin, Control ctrl)
        {
            setupEvents(origin, ctrl, ScrollOrientation.HorizontalScroll);
        }
        public ScrollBarEventBridge(VScrollBar origin, Control ctrl)
        {
            setupEvents(origin, ctrl, ScrollOrientation.VerticalScroll);
        }

        public ScrollBarEventBridge(Guna2HScrollBar origin, Control ctrl)
        {
            setupEvents(origin, ctrl, ScrollOrientation.HorizontalScroll);
        }
        public ScrollBarEventBridge(Guna2VScrollBar origin, Control ctrl)
        {
            setupEvents(origin, ctrl, ScrollOrientation.VerticalScroll);
        }

        public ScrollBarEventBridge(Control origin, Control ctrl, ScrollOrientation direction)
        {
            setupEvents(origin, ctrl, direction);
        }

        /// <summary>
        /// The cases are tested in order, so the more specific control types must stay above the
        /// ScrollableControl case, which would otherwise catch any type derived from it.
        /// </summary>
        private void setupEvents(Control origin, Control ctrl, ScrollOrientation direction)
        {
            // A hint text box skips the switch, and its inner text box is bound directly with a
            // text box helper.
            var txt = ctrl as HintTextControls.HintTextBox;
            if (txt != null)
            {
                _cs = new TextBoxScrollHelper();
                _cs.AssignHandle(origin, txt.InnerTextBox, direction);
                return;
            }
            switch (ctrl)
            {
                case TextBox _:
                    _cs = new TextBoxScrollHelper();
                    break;
                case RichTextBox _:
                    _cs = new RichTextBoxScrollHelper();
                    break;
                case ListBox _:
                    _cs = new ListBoxScrollHelper();
                    break;
                case ListView _:
                    _cs = new ListViewScrollEvent();
                    break;
                case TreeView _:
                    _cs = new TreeViewScrollEvent();
                    break;
                case DataGridView _:
                    _cs = new Guna.UI2.WinForms.Suite.DataGridViewScrollHelper();
                    break;
                case ScrollableControl _:
                    _cs = new GunaScrollPainter();
                    break;
                case ScrollBar _:
                    _cs = new GunaScrollBarPainter();
                    break;
                // When no case matches, _cs stays null, no handle is assigned and the bridge has
                // no effect.
                default:
                    if (ctrl is Guna2HScrollBar || ctrl is Guna2VScrollBar)
                        _cs = new GunaScrollBarPainter();
                    break;
            }
            if (_cs != null)
                _cs.AssignHandle(origin, ctrl, direction);
        }

        /// <summary>
        /// The null-conditional call means disposing a bridge that got no helper is a no-op.
        /// </summary>
        public void Dispose()
        {
            _cs?.Dispose();
        }
    }
}
