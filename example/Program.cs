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

        Application.Run(form);
    }
}
