/*
 * Pairs a RichTextBox with a WinForms or Guna scroll bar and passes both to the base class, with
 * the orientation set by which bar type is given.
 */
using System.Windows.Forms;
using Guna.UI2.WinForms;

class RichTextBoxScroll : RichTextBoxScrollBase {
    /// <summary>
    /// Horizontal bars map to HorizontalScroll; mouseWheelBarPartitionMode defaults to true and is
    /// forwarded unchanged.
    /// </summary>
    public RichTextBoxScroll(RichTextBox rtb, HScrollBar HS, bool mouseWheelBarPartitionMode = true)
        : base(rtb, HS, ScrollOrientation.HorizontalScroll, mouseWheelBarPartitionMode) {
    }

    public RichTextBoxScroll(RichTextBox rtb, VScrollBar VS, bool mouseWheelBarPartitionMode = true)
        : base(rtb, VS, ScrollOrientation.VerticalScroll, mouseWheelBarPartitionMode) {
    }

    public RichTextBoxScroll(RichTextBox rtb, Guna2HScrollBar HS, bool mouseWheelBarPartitionMode = true)
        : base(rtb, HS, ScrollOrientation.HorizontalScroll, mouseWheelBarPartitionMode) {
    }

    public RichTextBoxScroll(RichTextBox rtb, Guna2VScrollBar VS, bool mouseWheelBarPartitionMode = true)
        : base(rtb, VS, ScrollOrientation.VerticalScroll, mouseWheelBarPartitionMode) {
    }
}
