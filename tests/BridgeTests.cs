using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Guna.UI;
using Guna.UI2.WinForms;
using Xunit;

public class BridgeTests {
    /// <summary>
    /// Reads the private adapter the bridge picked for its target. It is null when the target type
    /// has no adapter, as the last test shows for MaskedTextBox.
    /// </summary>
    private static object Adapter(ScrollBarEventBridge bridge) => Priv.Field<object>(bridge, "_cs");

    [Fact]
    public void TextBoxesGetAMeasuredRange() {
        var box = new TextBox { Multiline = true, WordWrap = false, ScrollBars = ScrollBars.Vertical, Bounds = new Rectangle(10, 10, 200, 150) };
        var hint = new HintTextControls.HintTextBox { Location = new Point(300, 10), Width = 200 };
        var rich = new RichTextBox { Bounds = new Rectangle(10, 300, 200, 150), WordWrap = false };
        var bar = new Guna2VScrollBar();
        var hintBar = new Guna2VScrollBar();
        var hBar = new Guna2HScrollBar();
        var richBar = new VScrollBar();
        using (Ui.Host(box, hint, rich, bar, hintBar, hBar, richBar)) {
            using (new ScrollBarEventBridge(bar, box)) {
                // Binding hides the target's own scroll bars, so only the external bar is left to
                // scroll it.
                Assert.Equal(ScrollBars.None, box.ScrollBars);
                box.AppendText(string.Join(Environment.NewLine, Enumerable.Range(0, 100).Select(i => "line " + i)));
                // The range is the line count plus one: 100 lines give a Maximum of 101.
                Assert.Equal(box.Lines.Length + 1, bar.Maximum);
                // LargeChange is the number of lines that fit in the box, rounded. For example, a
                // 150-pixel box with a 15-pixel font gives 10.
                Assert.Equal((int)Math.Round(box.Height / (double)box.Font.Height), bar.LargeChange);
                // Three lines fit inside the box, so there is nothing to scroll and the bar turns
                // off.
                box.Text = "a\r\nb\r\nc";
                Assert.False(bar.Enabled);
            }
            using (var bridge = new ScrollBarEventBridge(hintBar, hint)) {
                // A hint text box goes through the plain text box adapter, which clears the scroll
                // bars of its inner text box.
                Assert.IsType<TextBoxScrollHelper>(Adapter(bridge));
                Assert.Equal(ScrollBars.None, hint.InnerTextBox.ScrollBars);
            }
            // With a horizontal bar bound, word wrap has to stay off, or the text would have no
            // sideways range.
            using (new ScrollBarEventBridge(hBar, box))
                Assert.False(box.WordWrap);
            using (new ScrollBarEventBridge(richBar, rich)) {
                Assert.Equal(RichTextBoxScrollBars.None, rich.ScrollBars);
                // A rich text box splits on "\n" alone, and its range is still the line count plus
                // one.
                rich.Text = string.Join("\n", Enumerable.Range(0, 100).Select(i => "line " + i));
                Assert.Equal(rich.Lines.Length + 1, richBar.Maximum);
            }
        }
    }

    [Fact]
    public void ListControlsFollowTheBar() {
        var list = new ListBox { Bounds = new Rectangle(10, 10, 200, 150) };
        var view = new ListView { View = View.Details, Bounds = new Rectangle(250, 10, 200, 150) };
        view.Columns.Add("Name", 150);
        for (int i = 0; i < 100; i++) { list.Items.Add("Item " + i); view.Items.Add("Item " + i); }
        var tree = new TreeView { Bounds = new Rectangle(10, 200, 200, 150) };
        for (int i = 0; i < 50; i++) tree.Nodes.Add("Node " + i);
        var listBar = new HScrollBar { Maximum = 77 };
        var viewBar = new TestVScrollBar();
        var treeBar = new Guna2VScrollBar();
        using (Ui.Host(list, view, tree, listBar, viewBar, treeBar)) {
            using (new ScrollBarEventBridge(listBar, list)) {
                Assert.True(list.HorizontalScrollbar);
                // The pump gives any delayed range refresh time to run before the bar's own range
                // is checked.
                Ui.Pump(400);
                Assert.Equal(77, listBar.Maximum); // the stand-in reports no native range: the bar keeps its own
            }
            using (new ScrollBarEventBridge(viewBar, view)) {
                view.Height += 10;
                Ui.Pump();
                Assert.False(viewBar.Enabled);
                // The bar value maps one to one onto the index of the top item.
                viewBar.ScrollTo(40);
                Assert.Equal(40, view.TopItem.Index);
            }
            using (new ScrollBarEventBridge(treeBar, tree)) {
                Ui.Pump(400);
                Assert.False(treeBar.Enabled);
                for (int i = 0; i < 5; i++) tree.Nodes[0].Nodes.Add("Child " + i);
                tree.Nodes[0].Expand();
                // Rows count visible nodes. Row 0 is node 0, rows 1 to 5 are its children, and row
                // k from 6 on is node k - 5, so row 20 is node 15.
                treeBar.Value = 20;
                Assert.Same(tree.Nodes[15], tree.TopNode); // 20 rows down, past the 5 open children
            }
        }
    }

    [Fact]
    public void GridAndScrollablePanelFollowTheBar() {
        var grid = new DataGridView { Bounds = new Rectangle(10, 10, 300, 200), ColumnCount = 2, AllowUserToAddRows = false };
        var panel = new Panel { Bounds = new Rectangle(350, 10, 200, 200) };
        var gridBar = new Guna2VScrollBar();
        var panelBar = new Guna2VScrollBar();
        using (Ui.Host(grid, panel, gridBar, panelBar)) {
            panel.Controls.Add(new Button { Location = new Point(0, 600) });
            using (new ScrollBarEventBridge(gridBar, grid)) {
                for (int i = 0; i < 60; i++) grid.Rows.Add("Row " + i, i);
                Ui.Pump();
                Assert.Equal(ScrollBars.None, grid.ScrollBars);
                // For a grid, Maximum is the row count (60), not rows plus one as it is for text.
                Assert.Equal(grid.RowCount, gridBar.Maximum);
                int underHeaders = grid.GetRowDisplayRectangle(0, false).Top;
                gridBar.Value = 30;
                Assert.Equal(30, grid.FirstDisplayedScrollingRowIndex);
                Assert.Equal(underHeaders, grid.GetRowDisplayRectangle(30, false).Top); // the view moved
                // The offset is the summed height of the rows scrolled past. With 30 rows of
                // height h it is 30 * h.
                Assert.Equal(grid.Rows.Cast<DataGridViewRow>().Take(30).Sum(r => r.Height), grid.VerticalScrollingOffset);
                gridBar.Value = 0;
                // Trims rows until only the last one still fails to fit fully.
                while (grid.DisplayedRowCount(true) < grid.RowCount) { grid.Rows.RemoveAt(grid.RowCount - 1); Ui.Pump(); }
                Assert.True(grid.DisplayedRowCount(false) < grid.RowCount); // the last row shows in part
                // A row shown only in part still needs scrolling, so the bar stays on.
                Assert.True(gridBar.Enabled);
            }
            using (new ScrollBarEventBridge(panelBar, panel)) {
                // Binding turns on AutoScroll so that the panel keeps its own scroll range.
                Assert.True(panel.AutoScroll);
                Ui.Pump(400);
                Assert.False(panelBar.Enabled);
                panelBar.Maximum = 600;
                panelBar.Value = 200;
                // A bar value maps onto the negated AutoScrollPosition: 200 gives -200.
                Assert.Equal(-200, panel.AutoScrollPosition.Y);
            }
        }
    }

    [Fact]
    public void ScrollBarTargetIsMirroredBothWaysAndDisposeUnbinds() {
        var target = new TestVScrollBar { Maximum = 500, LargeChange = 20, SmallChange = 5 };
        var bar = new Guna2VScrollBar();
        using (Ui.Host(target, bar)) {
            var bridge = new ScrollBarEventBridge(bar, target);
            // A scroll bar target gives its range and step sizes to the bar when they are bound.
            Assert.Equal(new[] { 500, 20, 5 }, new[] { bar.Maximum, bar.LargeChange, bar.SmallChange });
            bar.Value = 150; // the first move after binding reaches the target
            Assert.Equal(150, target.Value);
            target.ScrollTo(100);
            Assert.Equal(100, bar.Value);
            bridge.Dispose();
            // After Dispose the bar no longer drives the target.
            bar.Value = 10;
            Assert.Equal(100, target.Value);
        }
    }

    [Fact]
    public void AdapterIsChosenByTargetTypeAndUnsupportedTargetsWireNothing() {
        var bar = new VScrollBar();
        var targets = new Control[] { new TextBox(), new RichTextBox(), new ListBox(), new ListView(), new TreeView(), new DataGridView(), new FlowLayoutPanel(), new HScrollBar(), new Guna2HScrollBar(), new MaskedTextBox() };
        using (Ui.Host(targets.Concat(new Control[] { bar }).ToArray())) {
            // Entries pair up with the targets in order. Both scroll bar kinds share one painter,
            // and MaskedTextBox expects null, so nothing is wired for it.
            var expected = new[] { typeof(TextBoxScrollHelper), typeof(RichTextBoxScrollHelper), typeof(ListBoxScrollHelper), typeof(ListViewScrollEvent), typeof(Guna.UI.WinForms.TreeViewScrollEvent), typeof(Guna.UI2.WinForms.Suite.DataGridViewScrollHelper), typeof(GunaScrollPainter), typeof(GunaScrollBarPainter), typeof(GunaScrollBarPainter), null };
            for (int i = 0; i < targets.Length; i++) {
                var bridge = new ScrollBarEventBridge(bar, targets[i]);
                Assert.Equal(expected[i], Adapter(bridge)?.GetType());
                bridge.Dispose();
            }
        }
    }
}
