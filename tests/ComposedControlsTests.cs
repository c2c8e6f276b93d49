using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Controls.NumericEdges;
using HintTextControls;
using Xunit;

public class ComposedControlsTests {
    [Fact]
    public void SpinStripStepsOnceThenRepeatsWhileHeldAndPaintsSquareBorder() {
        using (var form = Ui.ShowForm()) {
            var number = new InnerNumericUpDown { Location = new Point(0, 0), Maximum = 1000, Value = 100 };
            var strip = new EdgedNumericUpDown { Location = new Point(130, 0), Size = new Size(30, 40), Spinner = number, BorderThickness = 1 };
            form.Controls.AddRange(new Control[] { number, strip });
            int ups = 0, downs = 0;
            strip.UpButtonChanged += (s, e) => ups++;
            strip.DownButtonChanged += (s, e) => downs++;
            Ui.Pump();
            // The snapshot forces one paint with a 1-pixel border.
            Input.Snapshot(strip); // a square border (radius 0) paints

            // 0x201 is WM_LBUTTONDOWN. A press in the upper half (y 5 of 40) steps up once
            // straight away.
            Input.Send(strip, 0x201, 1, 15, 5);
            Assert.Equal(101, number.Value);
            // The button is held for 1.5 s, so the repeat adds at least three more steps and the
            // value reaches 104 or more.
            Ui.Pump(1500);
            // 0x202 is WM_LBUTTONUP, which ends the repeat.
            Input.Send(strip, 0x202, 0, 15, 5);
            var held = number.Value;
            Assert.True(held >= 104, "repeats while held: " + held);
            // Each step raises UpButtonChanged once, so the count matches the steps taken since
            // 100.
            Assert.Equal(held - 100, ups);
            // After the release the value must stay where it is.
            Ui.Pump(600);
            Assert.Equal(held, number.Value);

            // A click in the lower half (y 35 of 40) steps down once.
            Input.Click(strip, 15, 35);
            Assert.Equal(held - 1, number.Value);
            Assert.Equal(1, downs);
        }
    }

    [Fact]
    public void UpDownButtonRaisesPlusAndMinusByHalfAndNumberBoxReportsFocus() {
        using (var form = Ui.ShowForm()) {
            var buttons = new UpDownButton { Location = new Point(0, 0), Size = new Size(30, 40) };
            var number = new InnerNumericUpDown { Location = new Point(50, 0) };
            var other = new TextBox { Location = new Point(200, 0) };
            form.Controls.AddRange(new Control[] { buttons, number, other });
            string log = "";
            buttons.PlusClick += (s, e) => log += "+";
            buttons.MinusClick += (s, e) => log += "-";
            number.FocusChanged += focused => log += focused ? "F" : "f";
            Ui.Pump();
            // 0x200 is WM_MOUSEMOVE. The move comes before the click at the same point.
            Input.Send(buttons, 0x200, 0, 15, 5);
            Input.Click(buttons, 15, 5);
            Input.Send(buttons, 0x200, 0, 15, 35);
            Input.Click(buttons, 15, 35);
            Input.Click(buttons, 15, 5); // a press with no move before it
            number.Focus(); Ui.Pump();
            other.Focus(); Ui.Pump();
            // The log reads plus, minus, then plus from the press that had no move before it, then
            // focus gained and focus lost.
            Assert.Equal("+-+Ff", log);
            // The fourth value of the converted string sets RadiusBottomRight.
            var edges = System.ComponentModel.TypeDescriptor.GetProperties(buttons)["CustomizableEdges"].Converter.ConvertFrom("True, True, True, False");
            Assert.False(((Guna.UI2.WinForms.Suite.CustomizableEdges)edges).RadiusBottomRight);
        }
    }

    [Fact]
    public void GaugeShowsValueBlendsColoursAndReportsGroupFocus() {
        using (var form = Ui.ShowForm()) {
            var gauge = new Guna2Gauge { Location = new Point(10, 10) };
            var outside = new TextBox { Location = new Point(300, 10) };
            form.Controls.AddRange(new Control[] { gauge, outside });
            int changed = 0, hover = 0, leave = 0;
            gauge.CurrentValueChanged += (s, e) => changed++;
            gauge.OnHover += (s, e) => hover++;
            gauge.OnLeave += (s, e) => leave++;
            Ui.Pump();

            gauge.CurrentValue = 50;
            // Percent is the current value written with a "%" sign.
            Assert.Equal("50%", gauge.Percent);
            Input.Snapshot(gauge);
            // The label is checked after a paint.
            Assert.Equal("50%", gauge.lblpercent.Text);
            gauge.Increment(30);
            Assert.Equal("80%", gauge.Percent);
            // Setting the value and calling Increment each raise CurrentValueChanged once.
            Assert.Equal(2, changed);

            gauge.ColorStyle = Guna.UI2.WinForms.ColorStyle.Blended;
            gauge.FillColor = Color.Red;
            gauge.FillColor2 = Color.Blue;
            gauge.CurrentValue = 50;
            var mixed = Guna.UI2.WinForms.Helpers.GraphicsHelper.GetColorByPercentage(50, Color.Red, Color.Blue);
            // In blended style the fill at 50 takes the colour halfway between the two. More than
            // 100 pixels must match it within a tolerance of 4.
            Assert.True(Input.Count(Input.Snapshot(gauge), mixed, 4) > 100);
            gauge.ShowPercent = false;
            Assert.False(gauge.lblpercent.Visible || gauge.lblmax.Visible || gauge.lblmin.Visible);

            // Focus moving from the gauge to its own label stays inside the group. Only leaving
            // for the outside box raises OnLeave, so each event fires once.
            gauge.Focus(); Ui.Pump(60);
            gauge.lblpercent.Focus(); Ui.Pump(60);
            outside.Focus(); Ui.Pump(100);
            Assert.Equal(1, hover);
            Assert.Equal(1, leave);
        }
    }

    [Fact]
    public void HintShowsWhileEmptyAndBorderTakesFocusColour() {
        using (var form = Ui.ShowForm()) {
            var box = new HintTextBox { Location = new Point(10, 10), Width = 200, InnerPadding = new Padding(10), HintText = "Search here", HintColor = Color.Red, BorderColor = Color.Gray, FocusBorderColor = Color.Blue };
            var other = new TextBox { Location = new Point(10, 100) };
            form.Controls.AddRange(new Control[] { other, box });
            other.Focus();
            Ui.Pump(100);
            // Counts near-red hint pixels on screen after a short pump, within a tolerance of 90.
            Func<int> hintPixels = () => { Ui.Pump(50); return Input.Count(Input.Screen(box), Color.Red, 90); };
            Assert.True(hintPixels() > 20);
            box.Text = "typed";
            Assert.Equal(0, hintPixels());
            box.Text = "";
            Assert.True(hintPixels() > 20);
            // Recreating the inner edit handle must not lose the hint.
            typeof(Control).GetMethod("RecreateHandle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(box.InnerTextBox, null);
            Assert.True(hintPixels() > 20); // still drawn on the new edit handle

            // Before focus the border is gray, so no strongly blue pixels appear.
            Assert.Equal(0, Input.Count(Input.Screen(box), p => p.B - p.R > 60));
            Priv.Field<TextBox>(box, "textBox").Focus();
            Ui.Pump(100);
            // Refresh repaints the border in the focus colour.
            box.Refresh();
            Assert.True(Input.Count(Input.Screen(box), p => p.B - p.R > 60) > 100);
            // Changing the focused colour while focused shows at once.
            box.FocusedState.BorderColor = Color.Lime;
            Ui.Pump(100);
            Assert.True(Input.Count(Input.Screen(box), p => p.G - p.R > 60 && p.G - p.B > 60) > 100);
        }
    }

    [Fact]
    public void StylerDialogListsGridsAndStylesCheckedOnesOnOk() {
        using (var form = Ui.ShowForm()) {
            var panel = new Panel { Name = "panel1", Dock = DockStyle.Fill };
            var first = new DataGridView { Name = "first", Bounds = new Rectangle(0, 0, 200, 100) };
            var second = new DataGridView { Name = "second", Bounds = new Rectangle(0, 150, 200, 100) };
            panel.Controls.AddRange(new Control[] { first, second });
            form.Controls.Add(panel);
            using (var dialog = new DataGridViewStylerDialog { TargetControl = form }) {
                dialog.Show();
                Ui.Pump(500);
                var list = Priv.Field<CheckedListBox>(dialog, "checkedListBox1");
                // Grids are listed as "parent.child" paths and all start checked.
                Assert.Equal(new[] { "panel1.first", "panel1.second" }, list.Items.Cast<string>());
                Assert.Equal(2, list.CheckedItems.Count);
                // Only the grids still checked are styled on OK, so the second keeps its defaults.
                list.SetItemChecked(1, false);
                Priv.Field<Button>(dialog, "btOK").PerformClick();
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
            }
            Assert.Equal(DataGridViewSelectionMode.FullRowSelect, first.SelectionMode);
            Assert.False(first.EnableHeadersVisualStyles);
            Assert.Equal(BorderStyle.None, first.BorderStyle);
            Assert.Equal(DataGridViewAutoSizeColumnsMode.Fill, first.AutoSizeColumnsMode);
            Assert.NotEqual(DataGridViewSelectionMode.FullRowSelect, second.SelectionMode);
            Assert.True(second.EnableHeadersVisualStyles);
        }
    }
}
