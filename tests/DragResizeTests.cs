using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

public class DragResizeTests {
    /// <summary>
    /// A borderless 400x300 form at (200, 150) with a 40-pixel handle strip across its top.
    /// </summary>
    private static Form NewForm(out MousePanel handle) {
        var form = new Form { FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(200, 150, 400, 300), ShowInTaskbar = false };
        handle = new MousePanel { Bounds = new Rectangle(0, 0, 400, 40) };
        form.Controls.Add(handle);
        form.Show();
        Ui.Pump(50);
        return form;
    }

    /// <summary>Presses the handle at (100,20), moves the pointer by (dx,dy), optionally checks mid-drag, releases.</summary>
    private static void Drag(MousePanel handle, int dx, int dy, Action during = null) {
        Ui.PointAt(handle, 100, 20);
        handle.Down();
        Cursor.Position = handle.PointToScreen(new Point(100 + dx, 20 + dy));
        Ui.Pump(20);
        handle.Move();
        Ui.Pump(20);
        during?.Invoke();
        handle.Up();
        Ui.Pump(20);
    }

    [Fact]
    public void EveryDragStartMovesTheFormAndStopsWhenDetached() {
        // Each entry starts one kind of drag on the handle and returns the action that stops it.
        var starts = new Func<MousePanel, Action>[] {
            h => { var d = new DragControl(); d.SetDrag(h, true); return () => d.RemoveDrag(h); },
            h => { var d = new DragController(false); d.Attach(h); return () => d.Detach(h); },
            h => { var d = new DragController(); d.InitializeDrag(h); return () => d.EndDrag(new Control[] { h }); },
            h => { var d = new Guna.UI2.Guna2DragControl(h); Ui.Pump(400); return () => d.TargetControl = null; },
            h => { var m = new ControlResizing.MoveManager(); m.UpdateHandler(h, true); return () => m.UpdateHandler(h, false); },
            h => { var m = new ControlResizing.MoveManager(); m.Attach(h); return () => m.Dispose(); },
        };
        foreach (var start in starts) {
            using (var form = NewForm(out var handle)) {
                var stop = start(handle);
                Drag(handle, 30, 40);
                // A drag by (30, 40) moves the form from (200, 150) to (230, 190).
                Assert.Equal(new Point(230, 190), form.Location);
                stop();
                // Once stopped, the same drag must leave the form where it is.
                Drag(handle, 30, 40);
                Assert.Equal(new Point(230, 190), form.Location);
            }
        }
    }

    [Fact]
    public void GunaDragIgnoresEarlyReleaseAndFollowsTheNewTargetsForm() {
        using (var first = NewForm(out var firstHandle))
        using (var second = NewForm(out var secondHandle)) {
            var d = new Guna.UI2.Guna2DragControl(firstHandle) { UseTransparentDrag = true };
            // A release before the timer has found the form must be ignored.
            firstHandle.Up(); // before the timer has found the form
            Ui.Pump(400);
            // Retargeting moves the drag to the second handle's form, and the first form stays
            // put.
            d.TargetControl = secondHandle;
            Ui.Pump(400);
            Drag(secondHandle, 30, 40);
            Assert.Equal(new Point(230, 190), second.Location);
            Assert.Equal(new Point(200, 150), first.Location);
        }
    }

    [Fact]
    public void AxisLimitsTheMoveAndControlModeMovesTheHandle() {
        using (var form = NewForm(out var handle)) {
            var d = new DragControl { DragDirection = DragAxis.Horizontal };
            d.SetDrag(handle, true);
            Drag(handle, 30, 40);
            // Horizontal keeps Y, so only X moves: (230, 150).
            Assert.Equal(new Point(230, 150), form.Location);
            d.DragDirection = DragAxis.Vertical;
            // Vertical now adds only the 40 in Y: (230, 190).
            Drag(handle, 30, 40);
            Assert.Equal(new Point(230, 190), form.Location);
            d.DragDirection = DragAxis.Both;
            // In control mode the handle moves inside the form, and the form stays put.
            d.DragTarget = DragTarget.Control;
            Drag(handle, 15, 5);
            Assert.Equal(new Point(15, 5), handle.Location);
            Assert.Equal(new Point(230, 190), form.Location);
        }
    }

    [Fact]
    public void FormIsTranslucentWhileDraggedThenOpaque() {
        using (var form = NewForm(out var handle)) {
            var d = new DragControl();
            d.Settings.TransparentWhileDrag = true;
            d.Settings.DragStartOpacity = 0.5;
            d.Settings.DragEndOpacity = 1;
            d.SetDrag(handle, true);
            double during = 0;
            Drag(handle, 10, 10, () => during = form.Opacity);
            // Opacity read mid-drag is the start value. After the release it is the end value.
            Assert.Equal(0.5, during, 2);
            Assert.Equal(1, form.Opacity, 2);
        }
    }

    [Fact]
    public void DroppedFormDocksToLeftHalfWithPreviewAndRestoresWhenDraggedOut() {
        using (var form = NewForm(out var handle)) {
            var d = new DragControl();
            d.Settings.DockForm.Enabled = true;
            d.SetDrag(handle, true);
            var area = Screen.PrimaryScreen.WorkingArea;
            var left = new Rectangle(area.X, area.Y, area.Width / 2, area.Height);
            Ui.PointAt(handle, 100, 20);
            handle.Down();
            // The pointer at the left edge, halfway down the working area, selects the left dock.
            Cursor.Position = new Point(area.Left, area.Top + area.Height / 2);
            Ui.Pump(20);
            handle.Move();
            Ui.Pump(50);
            Assert.True(DragControl.FormDocker.indicator.Visible);
            Assert.Equal(left, DragControl.FormDocker.indicator.Bounds);
            Assert.Equal(DockArea.Left, d.Settings.DockForm.Docker.Position);
            handle.Up();
            Ui.Pump(50);
            // Dropping snaps the form to the previewed half.
            Assert.Equal(left, form.Bounds);

            // Dragging out of the dock restores the size from before it, 400x300.
            Drag(handle, 300, 100);
            Assert.Equal(new Size(400, 300), form.Size);
            Assert.False(DragControl.FormDocker.indicator.Visible);

            using (var other = NewForm(out var otherHandle)) {
                other.Size = new Size(300, 200);
                // One DragControl now serves a second form.
                d.SetDrag(otherHandle, true);
                Drag(otherHandle, 30, 40);
                Assert.Equal(new Size(300, 200), other.Size); // keeps its own size, not the first form's
            }
        }
        using (var first = NewForm(out var firstHandle))
        using (var other = NewForm(out var otherHandle)) {
            // MoveManager must also keep a separate restore size for each form.
            var m = new ControlResizing.MoveManager();
            m.Options.Docking.Enabled = true;
            m.Attach(firstHandle);
            m.Attach(otherHandle);
            other.Size = new Size(300, 200);
            Drag(firstHandle, 30, 40);
            Drag(otherHandle, 30, 40);
            Assert.Equal(new Size(300, 200), other.Size);
            m.Dispose();
        }
    }

    [Fact]
    public void OlderResizerResizesFromItsEdgesAndSkipsDisabledOnes() {
        using (var form = Ui.ShowForm()) {
            var box = new MousePanel { Location = new Point(50, 80), Size = new Size(100, 100) };
            form.Controls.Add(box);
            var resizer = new ControlResizing.ResizeHelper(box, box);
            Ui.Pump();
            // y 99 of 100 is on the bottom edge. A 25-pixel move makes the height 125.
            Ui.PointAt(box, 50, 99);
            box.Down();
            Cursor.Position = box.PointToScreen(new Point(50, 124));
            Ui.Pump(20);
            box.Move();
            box.Up();
            Assert.Equal(new Size(100, 125), box.Size);
            Assert.Equal(Cursors.SizeNS, box.Cursor);
            // A disabled helper ignores edge presses.
            resizer.Enabled = false;
            Ui.PointAt(box, 99, 50);
            box.Down();
            Cursor.Position = box.PointToScreen(new Point(130, 50));
            Ui.Pump(20);
            box.Move();
            box.Up();
            Assert.Equal(new Size(100, 125), box.Size);

            // A control registered with its container: the press on the container's right edge
            // resizes the container.
            var container = new Panel { Location = new Point(300, 80), Size = new Size(100, 100) };
            var inner = new MousePanel { Bounds = new Rectangle(10, 10, 100, 100) };
            container.Controls.Add(inner);
            form.Controls.Add(container);
            new ControlResizing.ResizeHelper(inner, container);
            Ui.Pump();
            ControlResizerTests.Drag(inner, new Point(89, 40), new Point(109, 40));
            Assert.Equal(new Size(120, 100), container.Size);
        }
    }

    [Fact]
    public void OverlayCoversParentCentresDialogAndClosesWithIt() {
        using (var parent = new Form { StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(100, 50, 800, 600) }) {
            parent.Show();
            var dialog = new Form { Size = new Size(300, 200), FormBorderStyle = FormBorderStyle.None };
            var overlay = new OverlayForm(parent, dialog);
            dialog.Show();
            Ui.Pump(50);
            // The overlay sits 7 pixels in from the parent's left, right and bottom: 800x600 at
            // (100, 50) gives 786x593 at (107, 50).
            Assert.Equal(new Rectangle(107, 50, 786, 593), overlay.Bounds);
            Assert.True(overlay.Visible);
            Assert.False(overlay.Enabled);
            Assert.Equal(Color.Black.ToArgb(), overlay.BackColor.ToArgb()); // the dimmed layer asked for
            Assert.Equal(0.65, overlay.Opacity, 2);
            Assert.Same(parent, overlay.Owner);
            // The dialog is centred across the parent: 100 + (800 - 300) / 2 = 350.
            Assert.Equal(new Point(350, 241), dialog.Location);
            dialog.Close();
            Ui.Pump(50);
            // Closing the dialog either hides the overlay or disposes it.
            Assert.True(overlay.IsDisposed || !overlay.Visible);
        }
    }

    [Fact]
    public void GlassFrameRunsAgainstTheWindowApiStandIn() {
        using (var form = Ui.ShowForm()) {
            var bounds = form.Bounds;
            // Composition reports off, and applying the glass frame must leave the bounds
            // unchanged.
            Assert.False(ControlResizing.WindowFrameInterop.IsLegacyCompositionEnabled());
            ControlResizing.WindowFrameInterop.ApplyGlassFrame(form);
            Assert.Equal(bounds, form.Bounds);
        }
    }

    [Fact]
    public void EdgeHitTestPrefersEnabledCornersAndDockRegionFollowsThePointer() {
        using (var form = Ui.ShowForm()) {
            var box = new Panel { Location = new Point(50, 80), Size = new Size(100, 100) };
            form.Controls.Add(box);
            Ui.Pump();
            var edges = new ControlResizer.ResizeEdges();
            Ui.PointAt(box, 1, 1);
            // An enabled corner wins over the sides. Once it is off, the left side matches
            // instead.
            Assert.Equal(ResizeEdge.TopLeft, ControlResizer.GetEdge(box, edges));
            edges.TopLeft = false;
            Assert.Equal(ResizeEdge.Left, ControlResizer.GetEdge(box, edges));
            Ui.PointAt(box, 99, 50);
            edges.Right = false;
            // The only edge under the pointer is off, so nothing matches, the same as in the
            // middle of the box.
            Assert.Equal(ResizeEdge.None, ControlResizer.GetEdge(box, edges));
            Ui.PointAt(box, 50, 50);
            Assert.Equal(ResizeEdge.None, ControlResizer.GetEdge(box, new ControlResizer.ResizeEdges()));
        }
        using (var form = NewForm(out var handle)) {
            var d = new DragControl();
            d.Settings.DockForm.Enabled = true;
            d.SetDrag(handle, true);
            var screen = Screen.PrimaryScreen.Bounds;
            var area = Screen.PrimaryScreen.WorkingArea;
            Ui.PointAt(handle, 100, 20);
            handle.Down();
            // Near the bottom-right screen corner the bottom-right dock is chosen. Away from every
            // edge it clears to None.
            Cursor.Position = new Point(screen.Right - 10, screen.Bottom - 10);
            Ui.Pump(20);
            handle.Move();
            Assert.Equal(DockArea.BottomRight, d.Settings.DockForm.Docker.Position);
            Cursor.Position = new Point(screen.Left + 300, screen.Top + 300);
            Ui.Pump(20);
            handle.Move();
            Assert.Equal(DockArea.None, d.Settings.DockForm.Docker.Position);
            Cursor.Position = new Point(screen.Right - 10, screen.Bottom - 10);
            Ui.Pump(20);
            handle.Move();
            handle.Up();
            Ui.Pump(50);
            // The drop fills the bottom-right quarter of the working area.
            Assert.Equal(new Rectangle(area.X + area.Width / 2, area.Y + area.Height / 2, area.Width / 2, area.Height / 2), form.Bounds);
        }
    }
}
