using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>Test helpers: a shown form, message pumping and pointer moves.</summary>
internal static class Ui {
    internal static Form ShowForm(int width = 600, int height = 500, FormBorderStyle border = FormBorderStyle.None) {
        var form = new Form { FormBorderStyle = border, StartPosition = FormStartPosition.Manual, Location = new Point(100, 100), Size = new Size(width, height), ShowInTaskbar = false };
        form.Show();
        Pump();
        return form;
    }

    internal static void Pump(int milliseconds = 30) {
        var end = DateTime.Now.AddMilliseconds(milliseconds);
        do {
            Application.DoEvents();
            System.Threading.Thread.Sleep(5);
        } while (DateTime.Now < end);
    }

    /// <summary>Moves the real pointer to a point in the control's client area.</summary>
    internal static void PointAt(Control control, int x, int y) {
        Cursor.Position = control.PointToScreen(new Point(x, y));
        Pump(20);
    }
}

/// <summary>A panel whose mouse events a test can raise.</summary>
internal class MousePanel : Panel {
    internal void Down() => OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
    internal void Move() => OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
    internal void Up() => OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
}
