using System.Drawing;
using System.Windows.Forms;
using Xunit;

public class ControlResizerTests {
    /// <summary>
    /// Presses at the start point, moves the cursor to the end point in screen coordinates, pumps
    /// so the move is seen, then releases.
    /// </summary>
    internal static void Drag(MousePanel box, Point from, Point to) {
        Ui.PointAt(box, from.X, from.Y);
        box.Down();
        Cursor.Position = box.PointToScreen(to);
        Ui.Pump(20);
        box.Move();
        box.Up();
    }

    [Fact]
    public void RightEdgeWidensCornerMovesTwoSidesDisabledEdgeDoesNothing() {
        using (var form = Ui.ShowForm()) {
            var box = new MousePanel { Location = new Point(50, 80), Size = new Size(100, 100) };
            form.Controls.Add(box);
            var resizer = new ControlResizer(box, box);
            Ui.Pump();

            // x 99 of a 100-wide box is on the right edge. A 20-pixel move widens it to 120.
            Drag(box, new Point(99, 50), new Point(119, 50));
            Assert.Equal(new Size(120, 100), box.Size);
            Assert.Equal(Cursors.SizeWE, box.Cursor);

            // Dragging the top-left corner by (-10, -10) moves two sides: (50, 80, 120, 100)
            // becomes (40, 70, 130, 110).
            Drag(box, new Point(1, 1), new Point(-9, -9));
            Assert.Equal(new Rectangle(40, 70, 130, 110), box.Bounds);

            resizer.Edges.Bottom = false;
            // y 109 is on the bottom edge of the 110-high box, but that edge is off, so nothing
            // changes.
            Drag(box, new Point(60, 109), new Point(60, 140));
            Assert.Equal(new Rectangle(40, 70, 130, 110), box.Bounds);

            // A grip that overhangs its target: the press on the target's right edge resizes it.
            var target = new Panel { Location = new Point(300, 80), Size = new Size(100, 100) };
            var grip = new MousePanel { Bounds = new Rectangle(10, 10, 100, 100) };
            target.Controls.Add(grip);
            form.Controls.Add(target);
            new ControlResizer(grip, target);
            Ui.Pump();
            // x 89 inside the grip is x 99 on the target, because the grip sits at x 10.
            Drag(grip, new Point(89, 40), new Point(109, 40));
            Assert.Equal(new Size(120, 100), target.Size);
        }
    }
}
