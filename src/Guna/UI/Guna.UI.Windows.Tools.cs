using Guna.UI.WinForms;
using Guna.UI2.WinForms;
using System;
using System.Windows.Forms;

namespace Guna.UI
{
    /// <summary>
    /// Ties one scroll bar to one target control through a ControlScrollEvent chosen by the
    /// target's type; disposing the bridge disposes that event.
    /// </summary>
    class ScrollBarEventBridge : IDisposable
    {
        ControlScrollEvent _cs;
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

        private void setupEvents(Control origin, Control ctrl, ScrollOrientation direction)
        {
            // Guna2TextBox is tested first and bridged to its InnerTextBox, since the wrapper
            // itself matches none of the cases below.
            var txt = ctrl as Guna2TextBox;
            if (txt != null)
            {
                _cs = new TextBoxScrollEvent();
                _cs.SetValue(origin, txt.InnerTextBox, direction);
                return;
            }
            switch (ctrl)
            {
                // Case order matters: ListBox, TreeView, DataGridView and others derive from
                // Control, and ScrollableControl is a broad base, so specific types must come
                // before it.
                case TextBox _:
                    _cs = new TextBoxScrollEvent();
                    break;
                case RichTextBox _:
                    _cs = new RichTextBoxScrollEvent();
                    break;
                case ListBox _:
                    _cs = new ListBoxScrollEvent();
                    break;
                case ListView _:
                    _cs = new ListViewScrollEvent();
                    break;
                case TreeView _:
                    _cs = new TreeViewScrollEvent();
                    break;
                case DataGridView _:
                    _cs = new DataGridViewScrollEvent();
                    break;
                case ScrollableControl _:
                    _cs = new ScrollableControlScrollEvent();
                    break;
                case ScrollBar _:
                    _cs = new ScrollBarScrollEvent();
                    break;
                // Guna scroll bars are not WinForms ScrollBar subclasses, so they are caught here
                // instead.
                default:
                    if (ctrl is Guna2HScrollBar || ctrl is Guna2VScrollBar)
                        _cs = new ScrollBarScrollEvent();
                    break;
            }
            // An unsupported target leaves _cs null, so nothing is wired and Dispose does nothing.
            if (_cs != null)
                _cs.SetValue(origin, ctrl, direction);
        }

        public void Dispose()
        {
            _cs?.Dispose();
        }
    }
}
