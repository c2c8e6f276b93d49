using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Guna.UI2;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Suite;
using Xunit;

public class SimpleControlsTests {
    /// <summary>
    /// Exposes the protected ProcessMnemonic so the test can call it.
    /// </summary>
    private class MnemonicButton : StyledButton {
        internal bool Mnemonic(char c) => ProcessMnemonic(c);
    }

    [Fact]
    public void StyledButtonPaintsStatesAndClicksByMouseKeysAndMnemonic() {
        using (var form = Ui.ShowForm()) {
            var button = new MnemonicButton { Location = new Point(10, 10), Size = new Size(120, 40), FillColor = Color.Red, HoverFillColor = Color.Blue, BorderRadius = 10, Text = "&Go" };
            form.Controls.Add(button);
            int clicks = 0;
            button.Click += (s, e) => clicks++;
            Ui.Pump();

            var normal = Input.Snapshot(button);
            Assert.Equal(Color.Red.ToArgb(), normal.GetPixel(60, 20).ToArgb());
            Assert.NotEqual(Color.Red.ToArgb(), normal.GetPixel(0, 0).ToArgb()); // rounded corner

            // OnMouseEnter is raised directly, so hover is shown without moving the real pointer.
            typeof(Control).GetMethod("OnMouseEnter", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
            Assert.Equal(Color.Blue.ToArgb(), Input.Snapshot(button).GetPixel(60, 5).ToArgb());

            Input.Send(button, 0x201, 1, 20, 20); // press: blue blended 20 % to black
            Assert.Equal(GraphicsHelper.GetColorByPercentage(20, Color.Blue, Color.Black).ToArgb(), Input.Snapshot(button).GetPixel(60, 5).ToArgb());
            Input.Send(button, 0x202, 0, 20, 20);
            Assert.Equal(1, clicks);

            // Space, Enter and Shift+Space each count as one click.
            Input.Key(button, Keys.Space);
            Input.Key(button, Keys.Enter);
            Input.Key(button, Keys.Space | Keys.Shift);
            Assert.Equal(3, clicks);
            // 'g' matches "&Go" regardless of case and clicks. 'x' returns false and does not
            // click.
            Assert.True(button.Mnemonic('g'));
            Assert.False(button.Mnemonic('x'));
            Assert.Equal(4, clicks);

            // The disabled colour is set after disabling, so the change must repaint on its own.
            button.Enabled = false;
            button.DisabledFillColor = Color.Green;
            Assert.Equal(Color.Green.ToArgb(), Input.Snapshot(button).GetPixel(60, 20).ToArgb());
        }
    }

    [Fact]
    public void UnsetHoverColourFallsBackToShiftedFill() {
        // The base colour moves 15 % toward the other end of the pair. Black goes toward white and
        // white toward black.
        Assert.Equal(GraphicsHelper.GetColorByPercentage(15, Color.Black, Color.White), GraphicsHelper.GetColorBlend(Color.Black, Color.Black, Color.White, 15));
        Assert.Equal(GraphicsHelper.GetColorByPercentage(15, Color.White, Color.Black), GraphicsHelper.GetColorBlend(Color.White, Color.Black, Color.White, 15));
        // Blending a colour with itself leaves it unchanged.
        Assert.Equal(Color.Red, GraphicsHelper.GetColorByPercentage(50, Color.Red, Color.Red));
    }

    [Theory]
    [InlineData(2)]
    [InlineData(1)]
    [InlineData(0)]
    public void CaptionButtonActsOnItsForm(int boxType) {
        var type = (ControlBoxType)boxType;
        // Bare Xvfb has no window manager to maximise or minimise a top-level window, so the
        // borderless form is an MDI child, whose window state WinForms keeps itself.
        using (var parent = new Form { IsMdiContainer = true, Size = new Size(600, 500) }) {
            parent.Show();
            var form = new Form { MdiParent = parent, FormBorderStyle = FormBorderStyle.None, Size = new Size(300, 200) };
            var box = new ControlBoxButton { ControlBoxType = type, Size = new Size(40, 30), FillColor = Color.Black, IconColor = Color.White, Text = "caption" };
            form.Controls.Add(box);
            bool closed = false;
            form.FormClosed += (s, e) => closed = true;
            form.Show();
            Ui.Pump();
            var icon = Input.Snapshot(box);
            // The tolerance of 60 allows for anti-aliased icon edges.
            Assert.True(Input.Count(icon, Color.White, 60) > 5);
            Assert.Equal(0, Input.Count(icon.Clone(new Rectangle(0, 0, 14, 30), icon.PixelFormat), Color.White, 60)); // no text beside the icon

            Input.Key(box, Keys.Space);
            Ui.Pump();
            switch (type) {
                case ControlBoxType.CloseBox: Assert.True(closed); break;
                case ControlBoxType.MaximizeBox:
                    Assert.Equal(FormWindowState.Maximized, form.WindowState);
                    Assert.NotEqual(Input.Count(icon, Color.White, 60), Input.Count(Input.Snapshot(box), Color.White, 60)); // restore glyph
                    // A click on the restore glyph returns the form to normal.
                    Input.Click(box);
                    Assert.Equal(FormWindowState.Normal, form.WindowState);
                    break;
                case ControlBoxType.MinimizeBox: Assert.Equal(FormWindowState.Minimized, form.WindowState); break;
            }
        }
    }

    [Fact]
    public void CheckBoxChecksOnClickAndDrawsFillAndTick() {
        using (var form = Ui.ShowForm()) {
            var purple = Color.FromArgb(132, 62, 249);
            var box = new ThemedCheckBox { Location = new Point(10, 10), CheckedFillColor = purple, CheckedBorderColor = purple, BorderRadius = 2, BorderThickness = 1, BoxSize = 17, Text = "Trial" };
            form.Controls.Add(box);
            int changed = 0;
            box.CheckedChanged += (s, e) => changed++;
            Ui.Pump();
            // The click lands inside the box at (8, 8).
            Input.Click(box, 8, 8);
            Assert.True(box.Checked);
            Assert.Equal(1, changed);
            var image = Input.Snapshot(box);
            Assert.True(Input.Count(image, purple) > 100);
            Assert.True(Input.Count(image, Color.White, 30) > 5);
            // With a 12 px box, the mark must still fall inside the box, not beside it.
            var small = new ThemedCheckBox { Location = new Point(10, 40), CheckedFillColor = purple, CheckedBorderColor = purple, CheckMarkColor = Color.White, BoxSize = 12, Checked = true };
            form.Controls.Add(small);
            Ui.Pump();
            Assert.True(Input.Count(Input.Snapshot(small).Clone(new Rectangle(0, 0, 12, small.Height), image.PixelFormat), Color.White, 30) > 3); // the mark sits in the small box
        }
    }

    [Fact]
    public void SeparatorDrawsCentredLineInEitherOrientation() {
        using (var form = Ui.ShowForm()) {
            var line = new SeparatorControl { Size = new Size(200, 10), FillThickness = 2 };
            form.Controls.Add(line);
            Ui.Pump();
            var grey = Color.FromArgb(193, 200, 207);
            Assert.Equal(grey, line.FillColor);
            var image = Input.Snapshot(line);
            Assert.Equal(grey.ToArgb(), image.GetPixel(100, 5).ToArgb());
            // A row four pixels off the centre lies outside the 2 px line.
            Assert.NotEqual(grey.ToArgb(), image.GetPixel(100, 1).ToArgb());
            line.Orientation = Orientation.Vertical;
            line.Size = new Size(10, 200);
            image = Input.Snapshot(line);
            Assert.Equal(grey.ToArgb(), image.GetPixel(5, 100).ToArgb());
            Assert.NotEqual(grey.ToArgb(), image.GetPixel(1, 100).ToArgb());
            // A thickness of 0 is ignored, and the previous value is kept.
            line.FillThickness = 0;
            Assert.Equal(2, line.FillThickness);
        }
    }

    [Fact]
    public void StatusDotIsFilledCircleAndNotSelectable() {
        using (var form = Ui.ShowForm()) {
            form.BackColor = Color.Yellow;
            var dot = new FilledCircle { Size = new Size(40, 40), FillColor = Color.Red };
            form.Controls.Add(dot);
            Ui.Pump();
            var image = Input.Snapshot(dot);
            Assert.Equal(Color.Red.ToArgb(), image.GetPixel(20, 20).ToArgb());
            Assert.NotEqual(Color.Red.ToArgb(), image.GetPixel(1, 1).ToArgb());
            // The dot paints but never takes focus.
            Assert.False(dot.CanSelect);
            dot.FillColor = Color.Blue;
            Ui.Pump();
            // Read from the screen, not a fresh snapshot, so the test proves the control
            // invalidated itself.
            Assert.Equal(Color.Blue.ToArgb(), Input.Screen(dot).GetPixel(20, 20).ToArgb()); // repainted in the new colour
        }
    }

    [Fact]
    public void ShapePainterFillsThenBordersEachShape() {
        using (var bitmap = new Bitmap(100, 100))
        using (var g = Graphics.FromImage(bitmap)) {
            var rect = new Rectangle(0, 0, 100, 100);
            g.Clear(Color.White);
            // Five points each time. In ShapePainter the last value 2 draws a star and 1 a
            // pentagon.
            ShapePainter.DrawPolygon(g, Color.Red, Color.Black, 1, DashStyle.Solid, 5, 2, rect);
            var star = Input.Count(bitmap, Color.Red);
            g.Clear(Color.White);
            ShapePainter.DrawPolygon(g, Color.Red, Color.Black, 1, DashStyle.Solid, 5, 1, rect);
            Assert.True(Input.Count(bitmap, Color.Red) > star); // a pentagon fills the star's notches
            g.Clear(Color.White);
            BorderPainting.BorderPainter.DrawPolygonWithBorder(g, Color.Red, Color.Black, 1, DashStyle.Solid, 5, 1, rect);
            Assert.Equal(star, Input.Count(bitmap, Color.Red)); // the other painter's star flag

            g.Clear(Color.White);
            ShapePainter.DrawRectangle(g, Color.Red, Color.Black, 2, DashStyle.Solid, rect);
            // The 2 px border covers the edge pixel, and the inside keeps the fill.
            Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(0, 50).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());

            g.Clear(Color.White);
            ShapePainter.DrawEllipse(g, Color.Red, Color.Black, 2, DashStyle.Solid, rect);
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
            // The corner lies outside the ellipse and stays white.
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(2, 2).ToArgb());

            g.Clear(Color.White);
            // Radius 20, with only the bottom-right corner left square.
            ShapePainter.DrawRoundedRectangle(g, Color.Red, Color.Black, 1, DashStyle.Solid, 20, new CustomizableEdges { RadiusBottomRight = false }, rect);
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(2, 2).ToArgb());
            Assert.NotEqual(Color.White.ToArgb(), bitmap.GetPixel(97, 97).ToArgb()); // square corner

            g.Clear(Color.White);
            ShapePainter.DrawLine(g, Color.Black, 2, DashStyle.Solid, Orientation.Horizontal, LineCap.Flat, LineCap.Flat, rect);
            Assert.NotEqual(Color.White.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
        }
    }

    [Fact]
    public void EdgesParseFromFourBooleansOnly() {
        // Exactly four booleans are needed. Fewer values, or text that is not a boolean, gives
        // null.
        var edges = CustomizableEdges.TryParse("True, True, True, False");
        Assert.True(edges.RadiusTopLeft && edges.RadiusTopRight && edges.RadiusBottomLeft);
        Assert.False(edges.RadiusBottomRight);
        Assert.Null(CustomizableEdges.TryParse("True, True"));
        Assert.Null(CustomizableEdges.TryParse("a, b, c, d"));
        Assert.IsType<CustomizableEdges>(new CustomizableEdgesConverter().ConvertFrom("False, False, False, False"));
    }

    [Fact]
    public void HoverGroupTreatsControlsAsOne() {
        using (var form = Ui.ShowForm()) {
            var a = new Panel { Bounds = new Rectangle(0, 0, 50, 50) };
            var b = new Panel { Bounds = new Rectangle(60, 0, 50, 50) };
            form.Controls.AddRange(new Control[] { a, b });
            var group = new Animations();
            group.SetDecoration(a);
            group.SetDecoration(b);
            var log = new System.Collections.Generic.List<string>();
            group.HoverStart += (s, e) => log.Add("hover");
            group.DownStart += (s, e) => log.Add("down");
            group.OutStart += (s, e) => log.Add("out");
            Ui.Pump();
            Raise(a, "OnMouseEnter"); Raise(a, "OnMouseDown"); Raise(a, "OnMouseUp");
            Raise(a, "OnMouseLeave"); Raise(b, "OnMouseEnter");
            Ui.Pump(100);
            // Mouse up returns to hover. Going from a straight to b logs no out, because the group
            // counts as hovered while any member is.
            Assert.Equal(new[] { "hover", "down", "hover" }, log);
            Raise(b, "OnMouseLeave");
            Ui.Pump(100);
            Assert.Equal(new[] { "hover", "down", "hover", "out" }, log);
            var c = new Panel { Bounds = new Rectangle(120, 0, 50, 50) };
            form.Controls.Add(c);
            // A member added while another is hovered does not upset tracking, and leaving a still
            // ends the hover.
            Raise(a, "OnMouseEnter"); group.SetDecoration(c); Raise(a, "OnMouseLeave");
            Ui.Pump(100);
            Assert.Equal(new[] { "hover", "down", "hover", "out", "hover", "out" }, log); // c added while a was hovered
        }
    }

    private static void Raise(Control c, string method) {
        // The down and up handlers take MouseEventArgs; enter and leave take EventArgs.
        object args = method.EndsWith("Down") || method.EndsWith("Up") ? new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0) : EventArgs.Empty;
        typeof(Control).GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(c, new[] { args });
    }

    [Fact]
    public void FocusGroupStartsOnceAndCompletesWhenAllLoseFocus() {
        using (var form = Ui.ShowForm()) {
            var a = new TextBox { Location = new Point(0, 0) };
            var b = new TextBox { Location = new Point(0, 40) };
            var outside = new TextBox { Location = new Point(0, 80) };
            form.Controls.AddRange(new Control[] { a, b, outside });
            var group = new Transition();
            group.Add(a);
            group.Add(b);
            int started = 0, completed = 0;
            group.AnimationStarted += (s, e) => started++;
            group.AnimationCompleted += (s, e) => completed++;
            Ui.Pump();
            // Focus moving between members keeps one animation running. It completes only when
            // focus leaves the group.
            a.Focus(); Ui.Pump(60);
            b.Focus(); Ui.Pump(60);
            Assert.Equal(1, started);
            Assert.True(group.IsAnimating);
            Assert.Equal(0, completed);
            outside.Focus(); Ui.Pump(100);
            Assert.Equal(1, completed);
            Assert.False(group.IsAnimating);
        }
    }
}
