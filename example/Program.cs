using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>One form holding the library's controls and components, each wired to its target.</summary>
internal static class Program {
    [STAThread]
    private static void Main() {
        Application.EnableVisualStyles();
        var form = new Form { Text = "Controls example", Size = new Size(900, 700), StartPosition = FormStartPosition.CenterScreen };

        var resizable = new Panel { Location = new Point(20, 20), Size = new Size(160, 100), BackColor = Color.LightSteelBlue, BorderStyle = BorderStyle.FixedSingle };
        resizable.Controls.Add(new Label { Text = "Drag my edges", AutoSize = true, Location = new Point(8, 8) });
        form.Controls.Add(resizable);
        new ControlResizer(resizable, resizable);

        var status = new Label { Location = new Point(200, 20), AutoSize = true, Text = "Hover the button and the check box" };
        form.Controls.Add(status);
        var button = new StyledButton { Location = new Point(200, 50), Size = new Size(140, 40), Text = "Styled button", FillColor = Color.FromArgb(94, 148, 255), ForeColor = Color.White, BorderRadius = 8 };
        button.Click += (s, e) => status.Text = "Button clicked";
        var check = new ThemedCheckBox { Location = new Point(360, 60), Size = new Size(140, 20), Text = "Themed check box", CheckedFillColor = Color.FromArgb(132, 62, 249), CheckedBorderColor = Color.FromArgb(132, 62, 249), BorderRadius = 2, BorderThickness = 1 };
        var separator = new SeparatorControl { Location = new Point(200, 100), Size = new Size(300, 10) };
        var dot = new FilledCircle { Location = new Point(520, 55), Size = new Size(30, 30), FillColor = Color.SeaGreen };
        var caption = new ControlBoxButton { Location = new Point(840, 0), Size = new Size(45, 30), ControlBoxType = ControlBoxType.MinimizeBox, FillColor = Color.FromArgb(94, 148, 255), IconColor = Color.White, Anchor = AnchorStyles.Top | AnchorStyles.Right };
        form.Controls.AddRange(new Control[] { button, check, separator, dot, caption });

        var hover = new Animations();
        hover.SetDecoration(button);
        hover.SetDecoration(check);
        hover.HoverStart += (s, e) => dot.FillColor = Color.Orange;
        hover.OutStart += (s, e) => { dot.FillColor = Color.SeaGreen; dot.Invalidate(); };
        hover.HoverStart += (s, e) => dot.Invalidate();
        var focus = new Guna.UI2.Transition();
        focus.Add(button);
        focus.Add(check);
        focus.AnimationStarted += (s, e) => status.Text = "Focus entered the group";
        focus.AnimationCompleted += (s, e) => status.Text = "Focus left the group";

        var number = new InnerNumericUpDown { Location = new Point(20, 140), Size = new Size(80, 24), Maximum = 100, Value = 40 };
        var spin = new App.Controls.NumericEdges.EdgedNumericUpDown { Location = new Point(105, 135), Size = new Size(30, 40), Spinner = number, BorderColor = Color.FromArgb(94, 148, 255), ForeColor = Color.White, BorderRadius = 6 };
        var plusMinus = new UpDownButton { Location = new Point(145, 135), Size = new Size(30, 40), FillColor = Color.FromArgb(94, 148, 255), ForeColor = Color.White };
        plusMinus.PlusClick += (s, e) => number.UpButton();
        plusMinus.MinusClick += (s, e) => number.DownButton();
        var gauge = new Guna2Gauge { Location = new Point(200, 130), CurrentValue = 40 };
        number.ValueChanged += (s, e) => gauge.CurrentValue = (int)number.Value;
        var hint = new HintTextControls.HintTextBox { Location = new Point(400, 140), Width = 220, InnerPadding = new Padding(8), HintText = "Type something", BorderColor = Color.Silver, FocusBorderColor = Color.FromArgb(94, 148, 255) };
        var grid = new DataGridView { Name = "grid", Location = new Point(20, 280), Size = new Size(400, 200), ColumnCount = 3 };
        for (int i = 0; i < 60; i++) grid.Rows.Add("Row " + i, i, i * i);
        var styler = new Button { Location = new Point(430, 280), Size = new Size(140, 30), Text = "Style the grids..." };
        styler.Click += (s, e) => new DataGridViewStylerDialog { TargetControl = form }.ShowDialog(form);
        form.Controls.AddRange(new Control[] { number, spin, plusMinus, gauge, hint, grid, styler });

        var dragHandle = new Label { Location = new Point(600, 280), Size = new Size(200, 40), Text = "Drag here to move the window (dock it at a screen edge)", BackColor = Color.LightSteelBlue };
        form.Controls.Add(dragHandle);
        var drag = new DragControl();
        drag.Settings.DockForm.Enabled = true;
        drag.SetDrag(dragHandle, true);

        var vBar = new Guna.UI2.WinForms.Guna2VScrollBar { Location = new Point(425, 330), Size = new Size(18, 150) };
        var hBar = new Guna.UI2.WinForms.Guna2HScrollBar { Location = new Point(600, 530), Size = new Size(250, 18) };
        var list = new ListBox { Location = new Point(600, 380), Size = new Size(250, 150) };
        for (int i = 0; i < 40; i++) list.Items.Add("List item " + i + " with a long text that runs past the right edge");
        form.Controls.AddRange(new Control[] { list, vBar, hBar });
        new DataGridViewScrollHelper(grid, vBar);
        new ListBoxScrollBarBinder(list, hBar);

        // The forms designer's part of the licence check: a design-time context, the provider's
        // engine, and the licence server pointed at the stand-in on this machine
        // (./run-license-server.sh). The reminder then opens by itself; the button opens it by hand.
        System.ComponentModel.LicenseManager.CurrentContext = new System.ComponentModel.Design.DesigntimeLicenseContext();
        var licensing = LicenseProvider.Manager;
        licensing.Settings.ServerUrl = "http://127.0.0.1:8765/";
        var licence = new Button { Location = new Point(600, 330), Size = new Size(200, 30), Text = "Licence..." };
        licence.Click += (s, e) => licensing.ShowLicenseForm(true);
        form.Controls.Add(licence);

        Application.Run(form);
    }
}
