/*
 * Paints a solid, anti-aliased ellipse filling the control's client area in FillColor, and
 * ResizeRedraw repaints it on each resize so the ellipse follows the control's current size.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Guna.UI2.WinForms.Helpers;

[ToolboxItem(true)]
internal class FilledCircle : Control
{
    Color _fillColor = Color.Black;
    public FilledCircle()
    {
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        // Selectable is switched off after the first call, so the circle does not take input
        // focus.
        SetStyle(ControlStyles.Selectable, false);
        DoubleBuffered = true;
        Size = new Size(20, 20);
    }

    public Color FillColor
    {
        get { return _fillColor; }
        // Invalidate queues a repaint, so a new colour shows without waiting for a resize.
        set { _fillColor = value; Invalidate(); }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        var graphics = e.Graphics;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;

        using (var path = new GraphicsPath())
        {
            path.AddEllipse(GraphicsHelper.ExpandRectangleFToPan(ClientRectangle));
            using (var brush = new SolidBrush(this.FillColor))
                graphics.FillPath(brush, path);
        }
        
        base.OnPaint(e);
    }
}
