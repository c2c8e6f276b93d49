using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Suite;

/// <summary>
/// A rounded, bordered container: its fill (FillColor, or a gradient to FillColor2 when that is
/// set) follows BorderRadius and CustomizableEdges, and the border is drawn over it with
/// GraphicsHelper. An empty FillColor leaves the BackColor showing.
/// </summary>
[ToolboxItem(true)]
internal class LicenContainer : App.Controls.NumericEdges.ShadowPanel
{
    private Color fillColor = Color.Empty;
    private Color fillColor2 = Color.Empty;
    private CustomizableEdges customizableEdges = new CustomizableEdges();

    public LicenContainer()
    {
        customizableEdges.Parent = this;
        SetStyle(ControlStyles.ContainerControl, true);
    }

    public Color FillColor
    {
        get { return fillColor; }
        set { fillColor = value; Invalidate(); }
    }

    public Color FillColor2
    {
        get { return fillColor2; }
        set { fillColor2 = value; Invalidate(); }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CustomizableEdges CustomizableEdges
    {
        get { return customizableEdges; }
        set
        {
            customizableEdges = value ?? new CustomizableEdges();
            customizableEdges.Parent = this;
            Invalidate();
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics graphics = e.Graphics;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        if (fillColor != Color.Empty && Width > 1 && Height > 1)
        {
            using (Brush brush = fillColor2 == Color.Empty ? (Brush)new SolidBrush(fillColor) : new LinearGradientBrush(ClientRectangle, fillColor, fillColor2, LinearGradientMode.Horizontal))
            {
                if (BorderRadius > 0)
                    using (GraphicsPath path = GraphicsHelper.GetRoundedRectPath(GraphicsHelper.ExpandRectangleFToPan(ClientRectangle), BorderRadius * 2, customizableEdges))
                        graphics.FillPath(brush, path);
                else
                    graphics.FillRectangle(brush, ClientRectangle);
            }
        }
        if (BorderColor != Color.Empty)
        {
            if (BorderRadius > 0)
                GraphicsHelper.DrawRoundedRectangle(graphics, new SolidBrush(BorderColor), ClientRectangle, BorderRadius, BorderThickness, BorderDashStyle, customizableEdges);
            else
                GraphicsHelper.DrawRoundedRectangle(graphics, new SolidBrush(BorderColor), ClientRectangle, BorderThickness, BorderDashStyle);
        }
        base.OnPaint(e);
    }
}
