using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

/// <summary>Test helpers: a shown form, message pumping and pointer moves.</summary>
internal static class Ui {
    internal static Form ShowForm(int width = 600, int height = 500, FormBorderStyle border = FormBorderStyle.None) {
        var form = new Form { FormBorderStyle = border, StartPosition = FormStartPosition.Manual, Location = new Point(100, 100), Size = new Size(width, height), ShowInTaskbar = false };
        form.Show();
        Pump();
        return form;
    }

    /// <summary>A shown form holding the given controls.</summary>
    internal static Form Host(params Control[] controls) {
        var form = ShowForm(700, 600);
        form.Controls.AddRange(controls);
        Pump();
        return form;
    }

    internal static void Pump(int milliseconds = 30) {
        var end = DateTime.Now.AddMilliseconds(milliseconds);
        // Pumps at least once, even when milliseconds is zero.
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
    internal new void Move() => OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
    internal void Up() => OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
}

internal static class Input {
    /// <summary>Delivers a window message to the control's WndProc, as the message loop would.</summary>
    internal static void Send(Control control, int msg, int wParam = 0, int x = 5, int y = 5) {
        // Packs y into the high word and x into the low word: x 5, y 5 gives 0x00050005.
        var m = Message.Create(control.Handle, msg, (IntPtr)wParam, (IntPtr)((y << 16) | (x & 0xFFFF)));
        // Calls WndProc directly, so the message is handled at once and not queued.
        typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { m });
    }

    internal static void Click(Control control, int x = 5, int y = 5) {
        // The press goes before the release, and only the press carries wParam 1.
        Send(control, 0x201, 1, x, y);
        Send(control, 0x202, 0, x, y);
        Ui.Pump(10);
    }

    internal static void Key(Control control, Keys key) {
        typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { new KeyEventArgs(key) });
    }

    internal static Bitmap Snapshot(Control control) {
        control.Refresh();
        var bitmap = new Bitmap(control.Width, control.Height);
        control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
        return bitmap;
    }

    /// <summary>What the screen shows where the control stands.</summary>
    internal static Bitmap Screen(Control control) {
        var bitmap = new Bitmap(control.Width, control.Height);
        using (var g = Graphics.FromImage(bitmap))
            g.CopyFromScreen(control.PointToScreen(Point.Empty), Point.Empty, control.Size);
        return bitmap;
    }

    /// <summary>
    /// Tolerance applies to each channel on its own, and alpha is ignored.
    /// </summary>
    internal static int Count(Bitmap bitmap, Color color, int tolerance = 8) =>
        Count(bitmap, p => Math.Abs(p.R - color.R) <= tolerance && Math.Abs(p.G - color.G) <= tolerance && Math.Abs(p.B - color.B) <= tolerance);

    internal static int Count(Bitmap bitmap, Func<Color, bool> match) {
        int n = 0;
        for (int x = 0; x < bitmap.Width; x++)
            for (int y = 0; y < bitmap.Height; y++)
                if (match(bitmap.GetPixel(x, y))) n++;
        return n;
    }
}

internal static class Priv {
    internal static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(o);

    internal static void Call(object o, string method, params object[] args) {
        // DeclaredOnly searches one type at a time, so a non-public method declared on a base
        // class is still found, most-derived first.
        for (var t = o.GetType(); t != null; t = t.BaseType) {
            var m = t.GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
            if (m != null) { m.Invoke(o, args); return; }
        }
        throw new MissingMethodException(method);
    }
}

/// <summary>
/// Drives modal dialogs: a WinForms timer runs the steps in order inside whatever message loop is
/// running (nested modal loops included); a step returning false is tried again on the next tick.
/// </summary>
internal static class Script {
    internal static void Run(int timeoutMs, Action start, params Func<bool>[] steps) {
        int index = 0;
        bool done = false;
        Exception error = null;
        var deadline = DateTime.Now.AddMilliseconds(timeoutMs);
        var timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) => {
            if (done) return;
            try {
                while (index < steps.Length && steps[index]()) index++;
                if (index == steps.Length) done = true;
                else if (DateTime.Now > deadline) throw new TimeoutException("stuck at step " + index);
            } catch (Exception ex) {
                error = ex;
                done = true;
                // Re-enabling and disposing every open form ends any modal dialog, so a blocked
                // start returns and the error can be reported.
                foreach (var form in Application.OpenForms.Cast<Form>().ToArray()) { form.Enabled = true; form.Dispose(); }
            }
        };
        timer.Start();
        // Runs after the timer starts, because it may block in a modal loop, and the timer must
        // tick inside that loop.
        start?.Invoke();
        // Waits two seconds past the deadline, so the tick normally raises the timeout itself,
        // naming the stuck step.
        while (!done && DateTime.Now < deadline.AddSeconds(2)) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        timer.Dispose();
        if (error != null) throw new Exception("step " + index + " failed", error);
        if (!done) throw new TimeoutException("stuck at step " + index);
    }
}
