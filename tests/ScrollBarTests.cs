using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Guna.UI2.WinForms;
using Xunit;

public class ScrollBarTests {
    /// <summary>
    /// Each entry records the event, its old and new values, and the Value seen inside the handler.
    /// This pins both the event order and when Value is updated.
    /// </summary>
    private static List<string> Log(Control bar) {
        var log = new List<string>();
        var value = typeof(Guna2ScrollBarBase).GetProperty("Value");
        ((Guna2ScrollBarBase)bar).Scroll += (s, e) => log.Add(e.Type + " " + e.OldValue + "->" + e.NewValue + " at " + value.GetValue(bar));
        ((Guna2ScrollBarBase)bar).ValueChanged += (s, e) => log.Add("changed " + value.GetValue(bar));
        return log;
    }

    [Fact]
    public void TrackClickThumbDragAndWheelMoveTheBarInWinFormsOrder() {
        using (var form = Ui.ShowForm()) {
            var bar = new Guna2VScrollBar { Maximum = 100, LargeChange = 10, Size = new Size(18, 200) };
            form.Controls.Add(bar);
            Ui.Pump();
            var log = Log(bar);

            Input.Click(bar, 9, 150); // track under the thumb: a page down
            // Scroll fires before Value changes ("at 0"), then ValueChanged, then EndScroll.
            Assert.Equal(new[] { "LargeIncrement 0->10 at 0", "changed 10", "EndScroll 10->10 at 10" }, log);
            Assert.Equal(10, bar.Value);

            log.Clear();
            // Left button down on the thumb, a move far past the end, then button up.
            Input.Send(bar, 0x201, 1, 9, 22);
            Input.Send(bar, 0x200, 1, 9, 300);
            Input.Send(bar, 0x202, 0, 9, 300);
            // A drag stops at Maximum - LargeChange + 1, here 100 - 10 + 1 = 91.
            Assert.Equal(91, bar.Value);
            Assert.StartsWith("ThumbTrack", log[0]);
            Assert.Contains("ThumbPosition 91->91 at 91", log);
            Assert.Equal("EndScroll 91->91 at 91", log[log.Count - 1]);

            log.Clear();
            // A wheel delta of +120 is one notch up, which is a SmallDecrement of 1.
            Priv.Call(bar, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 9, 50, 120));
            Assert.Equal(new[] { "SmallDecrement 91->90 at 91", "changed 90", "EndScroll 90->90 at 90" }, log);

            var horizontal = new Guna2HScrollBar { Location = new Point(50, 0), Maximum = 100, LargeChange = 10 };
            form.Controls.Add(horizontal);
            Ui.Pump();
            Input.Click(horizontal, 150, 9);
            Assert.Equal(10, horizontal.Value);
            var image = Input.Snapshot(horizontal);
            Assert.NotEqual(image.GetPixel(30, 9).ToArgb(), image.GetPixel(150, 9).ToArgb()); // thumb and track
        }
    }

    [Fact]
    public void RangeSetInAnyOrderClampsValue() {
        var bar = new Guna2HScrollBar();
        int changes = 0;
        bar.ValueChanged += (s, e) => changes++;
        // The defaults are Maximum 100 and LargeChange 10, so 500 clamps to 91.
        bar.Value = 500;
        Assert.Equal(91, bar.Value);
        // A Minimum above Maximum raises Maximum, and Value follows it.
        bar.Minimum = 200;
        Assert.Equal(200, bar.Maximum);
        Assert.Equal(200, bar.Value);
        // A Maximum below Minimum lowers Minimum the same way.
        bar.Maximum = 50;
        Assert.Equal(50, bar.Minimum);
        Assert.Equal(50, bar.Value);
        bar.Minimum = 0; bar.Maximum = 1000; bar.LargeChange = 100;
        bar.Value = -5;
        Assert.Equal(0, bar.Value);
        Assert.Equal(5, changes);
    }

    [Fact]
    public void VerticalSliderRunsVertically() {
        using (var form = Ui.ShowForm()) {
            var slider = new VerticalSlider();
            form.Controls.Add(slider);
            Ui.Pump();
            Assert.IsAssignableFrom<VScrollBar>(slider);
            Assert.True(slider.Height > slider.Width);
            var style = ((CreateParams)typeof(Control).GetProperty("CreateParams", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(slider)).Style;
            // Bit 1 is SBS_VERT, the Win32 vertical scroll bar style.
            Assert.Equal(1, style & 1);
        }
    }
}
