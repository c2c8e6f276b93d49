/*
 * Draws a half-circle gauge: a base arc across the top half of a circle, and a fill arc over it
 * whose sweep is the current value's share of the maximum, with a centred percent label and min
 * and max labels. Every property setter and event handler ends by invalidating the control, and
 * all drawing happens in OnPaint. OnPaint also rewrites the percent text and moves the labels,
 * passing a flag so that moving them does not ask for another repaint. Two events are raised from
 * the Transition component's animation start and end.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Guna.UI2.WinForms;
using Guna.UI2.WinForms.Helpers;

internal class Guna2Gauge : UserControl
{
    internal Label lblmax;

    internal Label lblmin;

    private Guna.UI2.Transition GunaControlFocusHandler1;

    internal Label lblpercent;

    /// <summary>
    /// No clamping is applied, so values below zero or above _MaxValue are kept and drawn as they
    /// are.
    /// </summary>
    private int _CurrentValue;

    private int _Thickness;

    private Color _ProgressColor;

    private Color _PointerColor;

    private IContainer components;

    private Color _FillColor;

    private Color _FillColor2;

    private Color _BaseArcColor;

    private int _MaxValue;

    private bool _ShowPercent;

    private int _BaseArcThickness;

    private LineCap _BaseArcStart;

    private LineCap _BaseArcEnd;

    private ColorStyle _ColorStyle;

    public Color FillColor
    {
        get
        {
            return _FillColor;
        }
        set
        {
            _FillColor = value;
            Invalidate();
        }
    }

    public Color FillColor2
    {
        get
        {
            return _FillColor2;
        }
        set
        {
            _FillColor2 = value;
            Invalidate();
        }
    }

    public Color BaseArcColor
    {
        get
        {
            return _BaseArcColor;
        }
        set
        {
            _BaseArcColor = value;
            Invalidate();
        }
    }

    /// <summary>
    /// The checked block makes an overflowing sum throw OverflowException instead of wrapping; the
    /// setter then repaints and raises CurrentValueChanged.
    /// </summary>
    public void Increment(int amount)
    {
        checked
        {
            CurrentValue += amount;
        }
    }

    public void Decrement(int amount)
    {
        checked
        {
            CurrentValue -= amount;
        }
    }

    [Browsable(false)]
    public string Percent
    {
        get
        {
            return string.Format("{0}%", Math.Round(Percentage));
        }
    }

    [Browsable(false)]
    public double Percentage
    {
        get
        {
            // Reduces to CurrentValue / _MaxValue × 100; for example, max 100 and value 40 give (1
            // − 60/100) × 100 = 40.
            return (1 - checked(_MaxValue - CurrentValue) / (double)_MaxValue) * 100;
        }
    }

    [Browsable(false)]
    public double PercentageToFill
    {
        get
        {
            return 1 - checked(_MaxValue - CurrentValue) / (double)_MaxValue;
        }
    }

    /// <summary>
    /// Only label visibility changes here; the arcs are still drawn and the percent text is still
    /// rewritten on each paint.
    /// </summary>
    public bool ShowPercent
    {
        get
        {
            return _ShowPercent;
        }
        set
        {
            lblmax.Visible = value;
            lblmin.Visible = value;
            lblpercent.Visible = value;
            _ShowPercent = value;
        }
    }

    public event EventHandler CurrentValueChanged;

    [DefaultValue(0)]
    public int CurrentValue
    {
        get
        {
            return _CurrentValue;
        }
        // The event is raised on every assignment, even when the value is unchanged.
        set
        {
            _CurrentValue = value;
            RefreshGauge();
            if (CurrentValueChanged != null)
            {
                CurrentValueChanged(this, EventArgs.Empty);
            }
        }
    }

    [DefaultValue(30)]
    public int BaseArcThickness
    {
        get
        {
            return _BaseArcThickness;
        }
        set
        {
            _BaseArcThickness = value;
            Invalidate();
        }
    }

    [DefaultValue(30)]
    public int Thickness
    {
        get
        {
            return _Thickness;
        }
        set
        {
            _Thickness = value;
            RefreshGauge();
        }
    }

    [DefaultValue(0)]
    public LineCap BaseArcStart
    {
        get
        {
            return _BaseArcStart;
        }
        set
        {
            _BaseArcStart = value;
            Invalidate();
        }
    }

    [DefaultValue(0)]
    public LineCap BaseArcEnd
    {
        get
        {
            return _BaseArcEnd;
        }
        set
        {
            _BaseArcEnd = value;
            Invalidate();
        }
    }

    /// <summary>
    /// InitializeComponent must run before GaugeResize and the focus-handler calls, because they
    /// read the labels it creates.
    /// </summary>
    public Guna2Gauge()
    {
        _Thickness = 30;
        _ProgressColor = Color.FromArgb(0, 230, 157);
        _PointerColor = Color.Orange;
        _MaxValue = 100;
        _ShowPercent = true;
        _BaseArcThickness = 30;
        _BaseArcStart = LineCap.Flat;
        _BaseArcEnd = LineCap.Flat;
        _ColorStyle = ColorStyle.Default;
        InitializeComponent();
        _BaseArcColor = Color.Gainsboro;
        _FillColor2 = PredefinedColors.Blue;
        _FillColor = PredefinedColors.Blue;
        DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
        SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        ForeColorChanged += GaugeForeColorChanged;
        Resize += GaugeResize;
        // Called once by hand so the labels are placed for the initial size before any resize
        // happens.
        GaugeResize(this, new EventArgs());
        FontChanged += GaugeFontChanged;
        RefreshGauge();
        GunaControlFocusHandler1.Add(this);
        GunaControlFocusHandler1.Add(lblmax);
        GunaControlFocusHandler1.Add(lblmin);
        GunaControlFocusHandler1.Add(lblpercent);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        try
        {
            Graphics graphics = e.Graphics;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            // With the default 174×117 size and thickness 30, the diameter is 114 and the bounding
            // square starts at (30, 29), where 117/4 = 29.25 rounds to 29. The width alone sets
            // the arc size.
            int diameter = checked(Size.Width - _Thickness * 2);
            Rectangle rectangle = new Rectangle(_Thickness, checked((int)Math.Round(Size.Height / 4.0)), diameter, diameter);
            using (Pen basePen = new Pen(_BaseArcColor, _BaseArcThickness))
            {
                basePen.StartCap = _BaseArcStart;
                basePen.EndCap = _BaseArcEnd;
                // GDI+ angles run clockwise from the positive x axis, so starting at 180° and
                // sweeping 180° traces the top half from left to right.
                graphics.DrawArc(basePen, rectangle, 180f, 180f);
            }
            lblpercent.Text = Percent;
            Pen fillPen;
            if (ColorStyle == ColorStyle.Default)
            {
                // The gradient spans the whole control, so the colour under a given point stays
                // the same as the arc grows.
                // The pen keeps its own copy of the brush, so the brush is released at once.
                using (var gradient = new LinearGradientBrush(new Rectangle(0, 0, checked(Width + 1), Height), _FillColor, _FillColor2, LinearGradientMode.ForwardDiagonal))
                    fillPen = new Pen(gradient, Thickness);
            }
            else
            {
                // One solid pen colour is taken from the rounded percentage and the two fill
                // colours.
                fillPen = new Pen(GraphicsHelper.GetColorByPercentage(checked((int)Math.Round(Percentage)), _FillColor, _FillColor2), Thickness);
            }
            // The using block disposes the pen.
            using (fillPen)
            {
                fillPen.StartCap = _BaseArcStart;
                fillPen.EndCap = _BaseArcEnd;
                // The sweep starts at the same 180° as the base arc, so the fill grows from the
                // left end.
                graphics.DrawArc(fillPen, rectangle, 180f, ArcAngle(checked((int)Math.Round(Percentage))));
            }
            // Passing true skips the invalidate in PlaceLabels; otherwise each paint would
            // schedule another one.
            PlaceLabels(true);
            base.OnPaint(e);
        }
        catch
        {
        }
    }

    private void RefreshGauge()
    {
        Invalidate();
    }

    /// <summary>
    /// Converts percent to degrees of the half circle: 40 gives 72 and 50 gives 90. The round trip
    /// through a string yields the same integer.
    /// </summary>
    private int ArcAngle(int percent)
    {
        return int.Parse(Math.Round(percent * 180.0 / 100.0, 0).ToString());
    }

    private void GaugeResize(object sender, EventArgs e)
    {
        PlaceLabels(false);
    }

    /// <summary>
    /// Percent sits 30 px above the bottom edge and min and max sit 10 px above it. With width 174
    /// and a 29-px max label, max.Left = 174 − 29 − 20 + 5 = 130.
    /// </summary>
    private void PlaceLabels(bool fromPaint = false)
    {
        if (!fromPaint)
        {
            RefreshGauge();
        }
        lblpercent.Top = checked(Height - lblpercent.Height - 30);
        lblmax.Top = checked(Height - lblmax.Height - 10);
        lblmin.Top = lblmax.Top;
        lblmin.Left = 20;
        lblmax.Left = checked(Width - lblmax.Width - lblmin.Left + 5);
        lblpercent.Left = checked((int)Math.Round(Width / 2.0 - lblpercent.Width / 2.0));
    }

    private void GaugeForeColorChanged(object sender, EventArgs e)
    {
        lblmax.ForeColor = ForeColor;
        lblmin.ForeColor = ForeColor;
        lblpercent.ForeColor = ForeColor;
        RefreshGauge();
    }

    /// <summary>
    /// Only the percent label follows the control's font; min and max keep their own.
    /// </summary>
    private void GaugeFontChanged(object sender, EventArgs e)
    {
        lblpercent.Font = Font;
        RefreshGauge();
    }

    [DefaultValue(0)]
    public ColorStyle ColorStyle
    {
        get
        {
            return _ColorStyle;
        }
        set
        {
            _ColorStyle = value;
            Invalidate();
        }
    }

    /// <summary>
    /// components owns the Transition because it was built with that container, so disposing the
    /// container disposes it too.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the three labels and the Transition, and wires the Transition's AnimationStarted and
    /// AnimationCompleted events to the hover and leave handlers below.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        lblpercent = new Label();
        lblmax = new Label();
        lblmin = new Label();
        GunaControlFocusHandler1 = new Guna.UI2.Transition(components);
        SuspendLayout();
        lblpercent.AutoSize = true;
        lblpercent.BackColor = Color.Transparent;
        lblpercent.Font = new Font("Microsoft Sans Serif", 15.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
        lblpercent.Location = new Point(65, 34);
        lblpercent.Margin = new Padding(6, 0, 6, 0);
        lblpercent.Name = "lblpercent";
        lblpercent.Size = new Size(43, 25);
        lblpercent.TabIndex = 1;
        lblpercent.Text = "0%";
        lblmax.AutoSize = true;
        lblmax.BackColor = Color.Transparent;
        lblmax.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
        lblmax.Location = new Point(145, 60);
        lblmax.Margin = new Padding(6, 0, 6, 0);
        lblmax.Name = "lblmax";
        lblmax.Size = new Size(29, 16);
        lblmax.TabIndex = 3;
        lblmax.Text = "100";
        lblmin.AutoSize = true;
        lblmin.BackColor = Color.Transparent;
        lblmin.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
        lblmin.Location = new Point(21, 60);
        lblmin.Margin = new Padding(6, 0, 6, 0);
        lblmin.Name = "lblmin";
        lblmin.Size = new Size(15, 16);
        lblmin.TabIndex = 2;
        lblmin.Text = "0";
        GunaControlFocusHandler1.IsAnimating = false;
        GunaControlFocusHandler1.AnimationCompleted += GunaControlFocusHandler11_LostFocus;
        GunaControlFocusHandler1.AnimationStarted += GunaControlFocusHandler11_GotFocus;
        Controls.Add(lblpercent);
        Controls.Add(lblmin);
        Controls.Add(lblmax);
        Font = new Font("Microsoft Sans Serif", 15.75f);
        Margin = new Padding(6);
        Name = "Guna2Gauge";
        Size = new Size(174, 117);
        ResumeLayout(false);
        PerformLayout();
    }

    public event EventHandler OnLeave;

    public event EventHandler OnHover;

    /// <summary>
    /// Runs when the Transition raises AnimationStarted and passes it on to OnHover subscribers
    /// with this gauge as sender.
    /// </summary>
    private void GunaControlFocusHandler11_GotFocus(object sender, EventArgs e)
    {
        if (OnHover != null)
        {
            OnHover(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Runs when the Transition raises AnimationCompleted and passes it on to OnLeave subscribers.
    /// </summary>
    private void GunaControlFocusHandler11_LostFocus(object sender, EventArgs e)
    {
        if (OnLeave != null)
        {
            OnLeave(this, EventArgs.Empty);
        }
    }
}

namespace Guna.UI2.WinForms
{
    /// <summary>
    /// Default paints the arc with a gradient of the two fill colours; Blended mixes them into one.
    /// </summary>
    internal enum ColorStyle
    {
        Default,
        Blended
    }
}
