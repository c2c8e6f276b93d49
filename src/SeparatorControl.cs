/*
 * Draws one straight line through the middle of the control, either horizontal or vertical, with a
 * configurable color, thickness and dash style. Each property setter stores its value and calls
 * Invalidate, and OnResize also invalidates, so OnPaint always redraws from the current fields.
 * OnPaint builds a new pen on every paint and disposes it afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

[ToolboxItem(true)]
internal class SeparatorControl : Control, Guna.UI2.WinForms.Interfaces.IControl
{
    /// <summary>
    /// Left unset, this is DashStyle.Solid and the orientation below is Orientation.Horizontal,
    /// because both are the enums' zero values.
    /// </summary>
    private DashStyle _fillStyle;

    private Orientation _orientation;

    private Color _fillColor = Guna.UI2.WinForms.PredefinedColors.GrayLight;

    private int _fillThickness = 1;

    public SeparatorControl()
    {
        // With UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer, all drawing happens in
        // OnPaint into an off-screen buffer, which avoids flicker. ResizeRedraw repaints the
        // control whenever its size changes.
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, value: true);
        DoubleBuffered = true;
    }

    public Orientation Orientation
    {
        get
        {
            return _orientation;
        }
        set
        {
            _orientation = value;
            Invalidate();
        }
    }

    public override Font Font
    {
        get
        {
            return base.Font;
        }
        set
        {
            base.Font = value;
        }
    }

    public override string Text
    {
        get
        {
            return base.Text;
        }
        set
        {
            base.Text = value;
        }
    }

    public override Color ForeColor
    {
        get
        {
            return base.ForeColor;
        }
        set
        {
            base.ForeColor = value;
        }
    }

    public virtual bool IsDesignMode
    {
        get
        {
            // LicenseManager reports Designtime while the control is hosted in a designer.
            return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        }
    }

    [Browsable(true)]
    [DefaultValue(typeof(Color), "193, 200, 207")]
    public virtual Color FillColor
    {
        get
        {
            return _fillColor;
        }
        set
        {
            _fillColor = value;
            Invalidate();
        }
    }

    [Browsable(true)]
    [DefaultValue(1)]
    public virtual int FillThickness
    {
        get
        {
            return _fillThickness;
        }
        set
        {
            // Zero or negative values are ignored without error, so the thickness is never below
            // 1.
            if (value > 0)
            {
                _fillThickness = value;
                Invalidate();
            }
        }
    }

    [Browsable(true)]
    [DefaultValue(DashStyle.Solid)]
    public virtual DashStyle FillStyle
    {
        get
        {
            return _fillStyle;
        }
        set
        {
            _fillStyle = value;
            Invalidate();
        }
    }

    protected override void OnResize(EventArgs e)
    {
        Invalidate();
        base.OnResize(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics graphics = e.Graphics;
        Pen pen = new Pen(_fillColor, _fillThickness);
        try
        {
            pen.DashStyle = _fillStyle;
            if (_orientation == Orientation.Vertical)
            {
                // Integer division centres the line. A control 9 wide and 40 high draws from (4,0)
                // to (4,40).
                int x = Width / 2;
                graphics.DrawLine(pen, x, 0, x, Height);
            }
            else
            {
                int y = Height / 2;
                graphics.DrawLine(pen, 0, y, Width, y);
            }
        }
        finally
        {
            if (pen != null)
            {
                pen.Dispose();
            }
        }
        // Called after our line is drawn, so Paint event handlers draw on top of it.
        base.OnPaint(e);
    }
}
