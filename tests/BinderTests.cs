using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CheckedListBoxScrolling;
using Guna.UI2.WinForms;
using Xunit;

/// <summary>A standard vertical bar whose Scroll a test can raise, as a user's drag would.</summary>
internal class TestVScrollBar : VScrollBar {
    internal void ScrollTo(int value) {
        var args = new ScrollEventArgs(ScrollEventType.ThumbPosition, Value, value);
        OnScroll(args);
        Value = args.NewValue;
        OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, Value, Value));
    }
}

public class BinderTests {
    [Fact]
    public void TextBoxBindersLayTheBarOnTheEdgeAndMeasureTheRange() {
        var box = new TextBox { Multiline = true, Bounds = new Rectangle(10, 10, 200, 120), ScrollBars = ScrollBars.None, WordWrap = false };
        var hint = new HintTextControls.HintTextBox { Location = new Point(300, 10), Width = 200, InnerPadding = new Padding(6) };
        var laidBar = new VScrollBar();
        var hintBar = new VScrollBar();
        var measuredBar = new Guna2VScrollBar();
        using (Ui.Host(box, hint, laidBar, hintBar, measuredBar)) {
            using (var sync = new TextBoxScrollSyncBase(box, laidBar)) {
                Assert.Equal(new Point(box.Right - laidBar.Width - 1, box.Top + 1), laidBar.Location);
                Assert.Equal(box.Height - 2, laidBar.Height);
                Assert.False(laidBar.Visible); // no native bar shown by the box
            }
            using (new ScrollBarBinder(hint, hintBar)) {
                var inner = hint.InnerTextBox;
                Assert.Same(hint, inner.Parent);
                Assert.Equal(hint.Left + inner.Right - hintBar.Width, hintBar.Left);
            }
            box.Lines = Enumerable.Range(0, 100).Select(i => "line " + i).ToArray();
            using (new ScrollBarBinder(box, measuredBar, false)) {
                Assert.True(measuredBar.Maximum > measuredBar.LargeChange);
                box.Text = "";
                Assert.Equal(measuredBar.LargeChange, measuredBar.Maximum);
            }
            var wideBar = new HScrollBar();
            box.Parent.Controls.Add(wideBar);
            box.Lines = Enumerable.Range(0, 30).Select(i => "line " + i).Concat(new[] { new string('W', 5000) }).ToArray();
            using (new ScrollBarBinder(box, wideBar, false)) {
                Assert.True(wideBar.Maximum > 40000); // the wide last line sits below the box's height
                typeof(ScrollBar).GetMethod("OnScroll", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(wideBar, new object[] { new ScrollEventArgs(ScrollEventType.ThumbPosition, 40000) }); // past 32767: scrolls, not throws
            }
        }
    }

    [Fact]
    public void RichTextBoxBinderMeasuresItsText() {
        var box = new RichTextBox { Bounds = new Rectangle(10, 10, 200, 120), ScrollBars = RichTextBoxScrollBars.None, WordWrap = false };
        var bar = new Guna2VScrollBar();
        using (Ui.Host(box, bar)) {
            box.Text = string.Join("\n", Enumerable.Range(0, 100).Select(i => "line " + i));
            using (new RichTextBoxScrollBinder(box, bar, false)) {
                Assert.True(bar.Maximum > bar.LargeChange);
                box.Text = "";
                Assert.Equal(bar.LargeChange, bar.Maximum);
            }
        }
    }

    [Fact]
    public void ListBoxBinderMovesTheBarBesideTheListOnItsEdge() {
        var list = new ListBox { Bounds = new Rectangle(10, 10, 200, 150) };
        for (int i = 0; i < 100; i++) list.Items.Add("Item " + i);
        var panel = new Panel { Bounds = new Rectangle(300, 0, 100, 100) };
        var bar = new Guna2VScrollBar();
        var hBar = new HScrollBar();
        panel.Controls.Add(bar);
        using (Ui.Host(list, panel, hBar)) {
            using (new ListBoxScrollBarBinder(list, bar)) {
                Assert.Same(list.Parent, bar.Parent);
                Assert.Equal(list.Right - bar.Width - 1, bar.Left);
            }
            using (new ListBoxScrollBarBinder(list, hBar))
                Assert.True(list.HorizontalScrollbar);
        }
    }

    [Fact]
    public void ListViewBinderScrollsDetailsViewToTheBarValue() {
        var view = new ListView { View = View.Details, Bounds = new Rectangle(10, 10, 300, 200) };
        view.Columns.Add("Name", 200);
        for (int i = 0; i < 100; i++) view.Items.Add("Item " + i);
        var bar = new TestVScrollBar { Maximum = 100 };
        using (Ui.Host(view, bar)) {
            using (new ListViewScrollHelper(view, bar)) {
                bar.Maximum = 100; // the stand-in reports no native range
                bar.ScrollTo(40);
                Assert.Equal(40, view.TopItem.Index);
            }
        }
    }

    [Fact]
    public void TreeViewBinderScrollsToTheBarValueAndLaysTheBarOut() {
        var tree = new TreeView { Bounds = new Rectangle(10, 10, 200, 200) };
        for (int i = 0; i < 100; i++) tree.Nodes.Add("Node " + i);
        var bar = new TestVScrollBar { Maximum = 100 };
        using (Ui.Host(tree, bar)) {
            using (new TreeViewScrollHelper(tree, bar)) {
                Assert.Equal(tree.Right - bar.Width - 1, bar.Left);
                for (int i = 0; i < 5; i++) tree.Nodes[0].Nodes.Add("Child " + i);
                tree.Nodes[0].Expand();
                bar.Maximum = 100; // the stand-in reports no native range
                bar.ScrollTo(30);
                Assert.Same(tree.Nodes[25], tree.TopNode); // 30 rows down, past the 5 open children
            }
        }
    }

    [Fact]
    public void DataGridBinderFollowsRowsBothWays() {
        var grid = new DataGridView { Bounds = new Rectangle(10, 10, 300, 200), ColumnCount = 2 };
        for (int i = 0; i < 60; i++) grid.Rows.Add("Row " + i, i);
        var bar = new TestVScrollBar();
        using (Ui.Host(grid, bar)) {
            using (var binder = new DataGridViewScrollHelper(grid, bar)) {
                Assert.Equal(grid.RowCount, bar.Maximum);
                Assert.Equal(grid.Right - bar.Width - 1, bar.Left);
                int underHeaders = grid.GetRowDisplayRectangle(0, false).Top;
                bar.ScrollTo(2);
                Assert.Equal(2, grid.FirstDisplayedScrollingRowIndex);
                bar.ScrollTo(20);
                Assert.Equal(20, grid.FirstDisplayedScrollingRowIndex);
                Assert.Equal(underHeaders, grid.GetRowDisplayRectangle(20, false).Top); // the view moved
                Assert.Equal(grid.Rows.Cast<DataGridViewRow>().Take(20).Sum(r => r.Height), grid.VerticalScrollingOffset);
                grid.FirstDisplayedScrollingRowIndex = 10;
                binder.Refresh();
                Assert.Equal(10, bar.Value);
                grid.FirstDisplayedScrollingRowIndex = 0;
                binder.Refresh();
                Assert.Equal(0, bar.Value); // back at the top
                for (int i = 0; i < 20; i++) grid.Rows.Add("More " + i, i);
            }
        }
    }

    [Fact]
    public void ScrollableContainerBindersFollowAutoScrollBothWays() {
        var panel = new Panel { Bounds = new Rectangle(10, 10, 200, 200), BorderStyle = BorderStyle.FixedSingle };
        var flow = new FlowLayoutPanel { Bounds = new Rectangle(250, 10, 200, 200) };
        var user = new UserControl { Bounds = new Rectangle(10, 300, 200, 200) };
        var containers = new ScrollableControl[] { panel, flow, user };
        var bars = containers.Select(c => new TestVScrollBar()).ToArray();
        using (Ui.Host(containers.Concat<Control>(bars).ToArray())) {
            foreach (var c in containers) {
                c.AutoScroll = true;
                c.Controls.Add(new Button { Size = new Size(50, 600) });
            }
            Ui.Pump();
            var binders = new ScrollSyncBase[] { new PanelScrollBinder(panel, bars[0]), new FlowLayoutScrollBinder(flow, bars[1]), new ScrollBarLinker(user, bars[2]) };
            for (int i = 0; i < 3; i++) {
                var c = containers[i];
                Assert.Equal(c.VerticalScroll.Maximum, bars[i].Maximum);
                bars[i].ScrollTo(150);
                Assert.Equal(-150, c.AutoScrollPosition.Y);
                Assert.Equal(-150, c.AutoScrollPosition.Y);
                c.AutoScrollPosition = new Point(0, 60);
                binders[i].UpdateScrollBar();
                Assert.Equal(c.VerticalScroll.Value, bars[i].Value);
                binders[i].Dispose();
            }
            Assert.Equal(new Rectangle(panel.Right - bars[0].Width - 1, panel.Top + 1, bars[0].Width, panel.Height - 2), bars[0].Bounds);
        }
    }

    [Fact]
    public void BarTypePicksTheAxisAndHorizontalBarsLieOnTheBottomEdge() {
        var panel = new Panel { Bounds = new Rectangle(10, 10, 200, 200), AutoScroll = true };
        var user = new UserControl { Bounds = new Rectangle(300, 10, 200, 200), AutoScroll = true };
        var bar = new Guna2HScrollBar();
        var linkerBar = new HScrollBar();
        using (Ui.Host(panel, user, bar, linkerBar)) {
            panel.Controls.Add(new Button { Location = new Point(500, 0) });
            user.Controls.Add(new Button { Location = new Point(500, 0) });
            Ui.Pump();
            using (new PanelScrollBinder(panel, bar)) {
                Assert.Equal(new Point(panel.Left, panel.Bottom - bar.Height), bar.Location);
                Assert.Equal(panel.HorizontalScroll.Maximum, bar.Maximum);
            }
            using (new ScrollBarLinker(user, linkerBar))
                Assert.Equal(user.HorizontalScroll.Maximum, linkerBar.Maximum);
        }
    }
}
