/*
 * Lets the user pick one look for the DataGridView controls found under a given control, preview
 * it, and apply it to the grids they choose. After the form loads, a timer waits until
 * TargetControl is set, then walks that control's tree once and fills GridStyles and the checked
 * list in the same order, so a list index doubles as a GridStyles index. Picking a list entry
 * copies that grid's current colours, fonts and heights into the preview panels. Clicking a
 * preview label opens a colour or font dialog that changes only the preview. OK then writes the
 * preview onto every checked grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal class DataGridViewStylerDialog : Form
{
    /// <summary>
    /// Holds one set of appearance values together with the grid they belong to; ApplyStyle fills
    /// it from the preview controls and then writes it to that grid, while LoadStyle reads the grid
    /// directly rather than this object.
    /// </summary>
    public class DataGridViewStyle
    {
        private string name;

        private DataGridView dataGridView;

        private Color backgroundColor;

        private Color headerBackColor;

        private Color headerForeColor;

        private Font headerFont;

        private Color rowsBackColor;

        private Color rowsForeColor;

        private Font rowsFont;

        private Color alternatingRowsBackColor;

        private Color alternatingRowsForeColor;

        private Font alternatingRowsFont;

        private Color selectionBackColor;

        private Color selectionForeColor;

        private int headerHeight;

        private int rowsHeight;

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public DataGridView DataGridView
        {
            get
            {
                return dataGridView;
            }
            set
            {
                dataGridView = value;
            }
        }

        public Color BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            set
            {
                backgroundColor = value;
            }
        }

        public Color HeaderBackColor
        {
            get
            {
                return headerBackColor;
            }
            set
            {
                headerBackColor = value;
            }
        }

        public Color HeaderForeColor
        {
            get
            {
                return headerForeColor;
            }
            set
            {
                headerForeColor = value;
            }
        }

        public Font HeaderFont
        {
            get
            {
                return headerFont;
            }
            set
            {
                headerFont = value;
            }
        }

        public Color RowsBackColor
        {
            get
            {
                return rowsBackColor;
            }
            set
            {
                rowsBackColor = value;
            }
        }

        public Color RowsForeColor
        {
            get
            {
                return rowsForeColor;
            }
            set
            {
                rowsForeColor = value;
            }
        }

        public Font RowsFont
        {
            get
            {
                return rowsFont;
            }
            set
            {
                rowsFont = value;
            }
        }

        public Color AlternatingRowsBackColor
        {
            get
            {
                return alternatingRowsBackColor;
            }
            set
            {
                alternatingRowsBackColor = value;
            }
        }

        public Color AlternatingRowsForeColor
        {
            get
            {
                return alternatingRowsForeColor;
            }
            set
            {
                alternatingRowsForeColor = value;
            }
        }

        public Font AlternatingRowsFont
        {
            get
            {
                return alternatingRowsFont;
            }
            set
            {
                alternatingRowsFont = value;
            }
        }

        public Color SelectionBackColor
        {
            get
            {
                return selectionBackColor;
            }
            set
            {
                selectionBackColor = value;
            }
        }

        public Color SelectionForeColor
        {
            get
            {
                return selectionForeColor;
            }
            set
            {
                selectionForeColor = value;
            }
        }

        public int HeaderHeight
        {
            get
            {
                return headerHeight;
            }
            set
            {
                headerHeight = value;
            }
        }

        public int RowsHeight
        {
            get
            {
                return rowsHeight;
            }
            set
            {
                rowsHeight = value;
            }
        }

        public DataGridViewStyle() { }
    }

    /// <summary>
    /// Parallel to checkedListBox1.Items: entry i is the grid listed at row i, because
    /// FindDataGridViews adds both in the same step; it stays null until the timer has scanned
    /// TargetControl.
    /// </summary>
    public List<DataGridViewStyle> GridStyles;

    /// <summary>
    /// The style whose grid is shown in the preview, changed by list selection and the up and down
    /// buttons.
    /// </summary>
    private DataGridViewStyle currentStyle;

    /// <summary>
    /// Root of the search for grids; it must be set after construction, and the timer keeps polling
    /// until it is non-null.
    /// </summary>
    public Control TargetControl;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.NumericUpDown nRowsHeight;
    private System.Windows.Forms.NumericUpDown nHeaderHeight;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Label lbBackgroundColor;
    private System.Windows.Forms.Panel vSelectedRows;
    private System.Windows.Forms.Label lbSelectedBackColor;
    private System.Windows.Forms.Label lbSelectedForeColor;
    private System.Windows.Forms.Label label19;
    private System.Windows.Forms.Panel vARows;
    private System.Windows.Forms.Label lbARowsBackColor;
    private System.Windows.Forms.Label lbARowsFont;
    private System.Windows.Forms.Label lbARowsForeColor;
    private System.Windows.Forms.Label label15;
    private System.Windows.Forms.Panel vRows;
    private System.Windows.Forms.Label lbRowsBackColor;
    private System.Windows.Forms.Label lbRowsFont;
    private System.Windows.Forms.Label lbRowsForeColor;
    private System.Windows.Forms.Label label10;
    private System.Windows.Forms.Panel vHeader;
    private System.Windows.Forms.Label lbHeaderBackColor;
    private System.Windows.Forms.Label lbHeaderFont;
    private System.Windows.Forms.Label lbHeaderForeColor;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Button btCancel;
    private System.Windows.Forms.Button btOK;
    private System.Windows.Forms.Button btUp;
    private System.Windows.Forms.Button btDown;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.CheckedListBox checkedListBox1;
    private System.Windows.Forms.CheckBox cbSelectAll;
    private System.Windows.Forms.Timer timer1;
    private System.Windows.Forms.FontDialog fontDialog1;
    private System.Windows.Forms.ColorDialog colorDialog1;
    private System.Windows.Forms.ToolTip toolTip1;

    public DataGridViewStylerDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Copies the current grid's header, row, alternating-row, selection and background settings
    /// into the preview controls, so editing starts from what the grid shows now.
    /// </summary>
    private void LoadStyle()
    {
        var dataGridView = currentStyle.DataGridView;
        vHeader.BackColor = dataGridView.ColumnHeadersDefaultCellStyle.BackColor;
        lbBackgroundColor.BackColor = dataGridView.BackgroundColor;
        // Setting these values raises ValueChanged when they change, which resizes the preview
        // panels to the grid's header and row heights.
        nHeaderHeight.Value = dataGridView.ColumnHeadersHeight;
        nRowsHeight.Value = dataGridView.RowTemplate.Height;
        vARows.ForeColor = dataGridView.AlternatingRowsDefaultCellStyle.ForeColor;
        vARows.BackColor = dataGridView.AlternatingRowsDefaultCellStyle.BackColor;
        vARows.Font = dataGridView.AlternatingRowsDefaultCellStyle.Font;
        vHeader.Font = dataGridView.ColumnHeadersDefaultCellStyle.Font;
        vHeader.ForeColor = dataGridView.ColumnHeadersDefaultCellStyle.ForeColor;
        vSelectedRows.ForeColor = dataGridView.DefaultCellStyle.SelectionForeColor;
        vSelectedRows.BackColor = dataGridView.DefaultCellStyle.SelectionBackColor;
        vRows.BackColor = dataGridView.DefaultCellStyle.BackColor;
        vRows.ForeColor = dataGridView.DefaultCellStyle.ForeColor;
        vRows.Font = dataGridView.DefaultCellStyle.Font;
        // The preview panel starts hidden in the designer and is shown only once a grid has been
        // loaded into it.
        panel1.Visible = true;
    }

    /// <summary>
    /// Depth-first search of parent's controls; each grid found gets a new style object and a
    /// checked list entry, so every grid starts out selected for styling.
    /// </summary>
    private List<DataGridViewStyle> FindDataGridViews(Control parent)
    {
        string itemName;
        List<DataGridViewStyle> styles = new List<DataGridViewStyle>();
        foreach (Control control in parent.Controls)
        {
            if (control is DataGridView)
            {
                styles.Add(new DataGridViewStyle()
                {
                    DataGridView = (DataGridView)control
                });
                // The label is the direct parent's name and the grid's name, e.g. a grid
                // "dgvOrders" inside "tabOrders" is listed as "tabOrders.dgvOrders"; names can
                // repeat across different parents.
                itemName = parent.Name + "." + ((DataGridView)control).Name;
                checkedListBox1.Items.Add(itemName, CheckState.Checked);
            }
            // Recursing after the grid's own entry keeps styles and list items in the same order,
            // even for controls nested inside a grid.
            if (control.HasChildren)
                styles.AddRange(FindDataGridViews(control));
        }

        return styles;
    }

    /// <summary>
    /// First stores the preview values in the style object, then pushes them onto its grid,
    /// together with fixed layout choices that the preview does not offer.
    /// </summary>
    private void ApplyStyle(DataGridViewStyle style)
    {
        var dataGridView = style.DataGridView;
        style.HeaderBackColor = vHeader.BackColor;
        style.HeaderFont = vHeader.Font;
        style.HeaderForeColor = vHeader.ForeColor;
        style.RowsBackColor = vRows.BackColor;
        style.RowsFont = vRows.Font;
        style.RowsForeColor = vRows.ForeColor;
        style.AlternatingRowsBackColor = vARows.BackColor;
        style.AlternatingRowsFont = vARows.Font;
        style.AlternatingRowsForeColor = vARows.ForeColor;
        style.SelectionBackColor = vSelectedRows.BackColor;
        style.SelectionForeColor = vSelectedRows.ForeColor;
        style.BackgroundColor = lbBackgroundColor.BackColor;
        style.HeaderHeight = (int)nHeaderHeight.Value;
        style.RowsHeight = (int)nRowsHeight.Value;
        // The grid is written from the style object, not from the preview controls, so the stored
        // values and the grid always match after this call.
        dataGridView.AlternatingRowsDefaultCellStyle.BackColor = style.AlternatingRowsBackColor;
        dataGridView.AlternatingRowsDefaultCellStyle.Font = style.AlternatingRowsFont;
        dataGridView.AlternatingRowsDefaultCellStyle.ForeColor = style.AlternatingRowsForeColor;
        // Alternating rows get the same selection colours as normal rows so a selected row looks
        // the same whichever row it is.
        dataGridView.AlternatingRowsDefaultCellStyle.SelectionBackColor = style.SelectionBackColor;
        dataGridView.AlternatingRowsDefaultCellStyle.SelectionForeColor = style.SelectionForeColor;
        dataGridView.DefaultCellStyle.SelectionForeColor = style.SelectionForeColor;
        dataGridView.DefaultCellStyle.SelectionBackColor = style.SelectionBackColor;
        dataGridView.DefaultCellStyle.Font = style.RowsFont;
        dataGridView.DefaultCellStyle.ForeColor = style.RowsForeColor;
        dataGridView.DefaultCellStyle.BackColor = style.RowsBackColor;
        dataGridView.BackgroundColor = style.BackgroundColor;
        // These settings are forced on every styled grid: no row resizing by the user, columns
        // filling the width, no borders, and whole-row selection.
        dataGridView.AllowUserToResizeRows = false;
        dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dataGridView.BorderStyle = BorderStyle.None;
        dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
        dataGridView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        dataGridView.ColumnHeadersDefaultCellStyle.BackColor = style.HeaderBackColor;
        // Using the header back colour for header selection keeps the header from changing colour
        // when a column is selected.
        dataGridView.ColumnHeadersDefaultCellStyle.SelectionBackColor = style.HeaderBackColor;
        dataGridView.ColumnHeadersDefaultCellStyle.ForeColor = style.HeaderForeColor;
        dataGridView.ColumnHeadersDefaultCellStyle.Font = style.HeaderFont;
        dataGridView.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        // Switching to manual resizing lets the ColumnHeadersHeight assignment below take effect
        // instead of being replaced by automatic sizing.
        dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
        dataGridView.ColumnHeadersHeight = style.HeaderHeight;
        // With header visual styles on, the grid draws headers with the system theme and ignores
        // the colours set above.
        dataGridView.EnableHeadersVisualStyles = false;
        dataGridView.RowHeadersDefaultCellStyle.SelectionBackColor = style.RowsBackColor;
        dataGridView.RowHeadersDefaultCellStyle.BackColor = style.RowsBackColor;
        // The row template only affects rows created after this point; rows already in the grid
        // keep their height.
        dataGridView.RowTemplate.Height = style.RowsHeight;
        dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
    }

    /// <summary>
    /// Starts the timer that waits for TargetControl and attaches tooltips to the small labels
    /// whose text alone does not say which section they edit.
    /// </summary>
    private void DataGridViewStylerDialog_Load(object sender, EventArgs e)
    {
        timer1.Start();
        toolTip1.SetToolTip(lbHeaderBackColor, "Header BackColor");
        toolTip1.SetToolTip(lbHeaderFont, "Header Font");
        toolTip1.SetToolTip(lbRowsBackColor, "Rows BackColor");
        toolTip1.SetToolTip(lbRowsForeColor, "Rows ForeColor");
        toolTip1.SetToolTip(lbRowsFont, "Rows Font");
        toolTip1.SetToolTip(lbARowsBackColor, "AlternatingRows BackColor");
        toolTip1.SetToolTip(lbARowsFont, "AlternatingRows Font");
        toolTip1.SetToolTip(lbARowsForeColor, "AlternatingRows ForeColor");
        toolTip1.SetToolTip(lbHeaderForeColor, "Header ForeColor");
        toolTip1.SetToolTip(lbSelectedBackColor, "SelectedRows BackColor");
        toolTip1.SetToolTip(lbSelectedForeColor, "SelectedRows ForeColor");
    }

    /// <summary>
    /// Moves the selection one entry up; with entry 0 selected, index is -1 and nothing happens,
    /// and with nothing selected, index is -2 and nothing happens either.
    /// </summary>
    private void btUp_Click(object sender, EventArgs e)
    {
        int index = checkedListBox1.SelectedIndex - 1;
        if (-1 < index)
        {
            // Changing SelectedIndex raises SelectedIndexChanged, which already loads the new
            // style; the explicit load below repeats it.
            checkedListBox1.SelectedIndex -= 1;
            currentStyle = GridStyles[index];
            LoadStyle();
        }
    }

    /// <summary>
    /// Moves the selection one entry down; with 3 entries and entry 2 selected, index is 3 and
    /// nothing happens, while with nothing selected the first entry becomes selected.
    /// </summary>
    private void btDown_Click(object sender, EventArgs e)
    {
        int index = checkedListBox1.SelectedIndex + 1;
        if (checkedListBox1.Items.Count > index)
        {
            checkedListBox1.SelectedIndex += 1;
            currentStyle = GridStyles[index];
            LoadStyle();
        }
    }

    /// <summary>
    /// Applies the single preview to every checked entry, relying on list position i matching
    /// GridStyles[i]; unchecked grids are left unchanged.
    /// </summary>
    private void btOK_Click(object sender, EventArgs e)
    {
        for (int index = 0; index < checkedListBox1.Items.Count; index++)
        {
            if (checkedListBox1.GetItemCheckState(index) == CheckState.Checked)
                ApplyStyle(GridStyles[index]);
        }
        // When the form was opened with ShowDialog, setting DialogResult closes it and returns OK
        // to the caller.
        this.DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Sets every entry's check to match the box, so unchecking it clears all entries and checking
    /// it selects all of them.
    /// </summary>
    private void cbSelectAll_CheckedChanged(object sender, EventArgs e)
    {
        for (int index = 0; index < checkedListBox1.Items.Count; index++)
            checkedListBox1.SetItemChecked(index, cbSelectAll.Checked);
    }

    private void btCancel_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// Runs every 300 ms until TargetControl is available, then scans it once and previews the
    /// first grid found, if there is one.
    /// </summary>
    private void timer1_Tick(object sender, EventArgs e)
    {
        if (TargetControl != null)
        {
            GridStyles = FindDataGridViews(TargetControl);
            if (checkedListBox1.Items.Count > 0)
            {
                currentStyle = GridStyles[0];
                LoadStyle();
            }
            // Stopping here ensures the scan runs only once, since each scan appends entries to
            // the list again.
            timer1.Stop();
        }
    }

    /// <summary>
    /// Seeds the dialog with the preview's current colour so it opens on it; cancelling the dialog
    /// leaves the preview unchanged. The colour and font handlers below work the same way for their
    /// own section.
    /// </summary>
    private void lbHeaderForeColor_Click(object sender, EventArgs e)
    {
        colorDialog1.Color = vHeader.ForeColor;
        if (colorDialog1.ShowDialog() == DialogResult.OK)
            vHeader.ForeColor = colorDialog1.Color;
    }

    /// <summary>
    /// Font changes go to the section panel, so its labels inherit the chosen font and show it
    /// directly.
    /// </summary>
    private void lbHeaderFont_Click(object sender, EventArgs e)
    {
        fontDialog1.Font = vHeader.Font;
        if (fontDialog1.ShowDialog() == DialogResult.OK)
            vHeader.Font = fontDialog1.Font;
    }

    private void lbHeaderBackColor_Click(object sender, EventArgs e)
    {
        colorDialog1.Color = vHeader.BackColor;
        if (colorDialog1.ShowDialog() == DialogResult.OK)
            vHeader.BackColor = colorDialog1.Color;
    }

    private void lbRowsForeColor_Click(object sender, EventArgs e)
    {
        colorDialog1.Color = vRows.ForeColor;
        if (colorDialog1.ShowDialog() == DialogResult.OK)
            vRows.ForeColor = colorDialog1.Color;
    }

    private void lbRowsFont_Click(object sender, EventArgs e)
    {
        fontDialog1.Font = vRows.Font;
        if (fontDialog1.ShowDialog() == DialogResult.OK)
            vRows.Font = fontDialog1.Font;
    }

    private void lbRowsBackColor_Click(object sender, EventArgs e)
    {
        colorDialog1.Color = vRows.BackColor;
        if (colorDialog1.ShowDialog() == DialogResult.OK)
            vRows.BackColor = colorDialog1.Color;
    }

    private void lbARowsForeColor_Click(object sender, EventArgs e)
    {
        colorDialog1.Color = vARows.ForeColor;
        if (colorDialog1.ShowDialog() == DialogResult.OK)
            vARows.ForeColor = colorDialog1.Color;
    }

    private void lbARowsFont_Click(object sender, EventArgs e)
    {
        fontDialog1.Font = vARows.Font;
        if (fontDialog1.ShowDialog() == DialogResult.OK)
            vARows.Font = fontDialog1.Font;
    }

    private void lbARowsBackColor_Click(object sender, EventArgs e)
    {
        colorDialog1.Color = vARows.BackColor;
        if (colorDialog1.ShowDialog() == DialogResult.OK)
            vARows.BackColor = colorDialog1.Color;
    }

    private void lbSelectedForeColor_Click(object sender, EventArgs e)
    {
        colorDialog1.Color = vSelectedRows.ForeColor;
        if (colorDialog1.ShowDialog() == DialogResult.OK)
            vSelectedRows.ForeColor = colorDialog1.Color;
    }

    private void lbSelectedBackColor_Click(object sender, EventArgs e)
    {
        colorDialog1.Color = vSelectedRows.BackColor;
        if (colorDialog1.ShowDialog() == DialogResult.OK)
            vSelectedRows.BackColor = colorDialog1.Color;
    }

    /// <summary>
    /// The background label fills the rest of the preview panel, so its own back colour stands for
    /// the grid's empty area.
    /// </summary>
    private void lbBackgroundColor_Click(object sender, EventArgs e)
    {
        colorDialog1.Color = lbBackgroundColor.BackColor;
        if (colorDialog1.ShowDialog() == DialogResult.OK)
            lbBackgroundColor.BackColor = colorDialog1.Color;
    }

    /// <summary>
    /// Previews the grid at the newly selected position, using the same index to look up
    /// GridStyles.
    /// </summary>
    private void checkedListBox1_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (checkedListBox1.Items.Count > 0)
        {
            currentStyle = GridStyles[checkedListBox1.SelectedIndex];
            LoadStyle();
        }
    }

    /// <summary>
    /// The header preview panel takes the chosen height in pixels, e.g. a value of 30 makes it 30
    /// pixels tall.
    /// </summary>
    private void nHeaderHeight_ValueChanged(object sender, EventArgs e)
    {
        vHeader.Height = (int)nHeaderHeight.Value;
    }

    /// <summary>
    /// Normal, alternating and selected row previews share one height, matching the single
    /// RowTemplate height the grid gets.
    /// </summary>
    private void nRowsHeight_ValueChanged(object sender, EventArgs e)
    {
        vRows.Height = (int)nRowsHeight.Value;
        vARows.Height = vRows.Height;
        vSelectedRows.Height = vRows.Height;
    }

    /// <summary>
    /// The section title labels edit their section's back colour too, like the BackColor labels
    /// beside them.
    /// </summary>
    private void label6_Click(object sender, EventArgs e)
    {
        colorDialog1.Color = vHeader.BackColor;
        if (colorDialog1.ShowDialog() == DialogResult.OK)
            vHeader.BackColor = colorDialog1.Color;
    }

    private void label10_Click(object sender, EventArgs e)
    {
        colorDialog1.Color = vRows.BackColor;
        if (colorDialog1.ShowDialog() == DialogResult.OK)
            vRows.BackColor = colorDialog1.Color;
    }

    private void label15_Click(object sender, EventArgs e)
    {
        colorDialog1.Color = vARows.BackColor;
        if (colorDialog1.ShowDialog() == DialogResult.OK)
            vARows.BackColor = colorDialog1.Color;
    }

    private void label19_Click(object sender, EventArgs e)
    {
        colorDialog1.Color = vSelectedRows.BackColor;
        if (colorDialog1.ShowDialog() == DialogResult.OK)
            vSelectedRows.BackColor = colorDialog1.Color;
    }

    /// <summary>
    /// Disposes the container that owns the timer and tooltip before the form's own disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
                components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls: the grid list with its select-all box and up and down buttons, the four
    /// stacked preview sections above the background area, the height inputs, and the OK and Cancel
    /// buttons.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataGridViewStylerDialog));
        nRowsHeight = new System.Windows.Forms.NumericUpDown();
        nHeaderHeight = new System.Windows.Forms.NumericUpDown();
        label1 = new System.Windows.Forms.Label();
        label2 = new System.Windows.Forms.Label();
        panel1 = new System.Windows.Forms.Panel();
        lbBackgroundColor = new System.Windows.Forms.Label();
        vSelectedRows = new System.Windows.Forms.Panel();
        lbSelectedForeColor = new System.Windows.Forms.Label();
        lbSelectedBackColor = new System.Windows.Forms.Label();
        label19 = new System.Windows.Forms.Label();
        vARows = new System.Windows.Forms.Panel();
        lbARowsFont = new System.Windows.Forms.Label();
        lbARowsForeColor = new System.Windows.Forms.Label();
        lbARowsBackColor = new System.Windows.Forms.Label();
        label15 = new System.Windows.Forms.Label();
        vRows = new System.Windows.Forms.Panel();
        lbRowsFont = new System.Windows.Forms.Label();
        lbRowsForeColor = new System.Windows.Forms.Label();
        lbRowsBackColor = new System.Windows.Forms.Label();
        label10 = new System.Windows.Forms.Label();
        vHeader = new System.Windows.Forms.Panel();
        lbHeaderBackColor = new System.Windows.Forms.Label();
        label6 = new System.Windows.Forms.Label();
        btCancel = new System.Windows.Forms.Button();
        lbHeaderFont = new System.Windows.Forms.Label();
        lbHeaderForeColor = new System.Windows.Forms.Label();
        btOK = new System.Windows.Forms.Button();
        btUp = new System.Windows.Forms.Button();
        btDown = new System.Windows.Forms.Button();
        label3 = new System.Windows.Forms.Label();
        checkedListBox1 = new System.Windows.Forms.CheckedListBox();
        cbSelectAll = new System.Windows.Forms.CheckBox();
        timer1 = new System.Windows.Forms.Timer(components);
        fontDialog1 = new System.Windows.Forms.FontDialog();
        colorDialog1 = new System.Windows.Forms.ColorDialog();
        toolTip1 = new System.Windows.Forms.ToolTip(components);
        ((System.ComponentModel.ISupportInitialize)(nRowsHeight)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(nHeaderHeight)).BeginInit();
        panel1.SuspendLayout();
        vSelectedRows.SuspendLayout();
        vARows.SuspendLayout();
        vRows.SuspendLayout();
        vHeader.SuspendLayout();
        SuspendLayout();
        // 
        // nRowsHeight
        // 
        nRowsHeight.Location = new System.Drawing.Point(115, 308);
        nRowsHeight.Name = "nRowsHeight";
        nRowsHeight.Size = new System.Drawing.Size(91, 20);
        nRowsHeight.TabIndex = 4;
        nRowsHeight.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
        nRowsHeight.ValueChanged += new System.EventHandler(nRowsHeight_ValueChanged);
        // 
        // nHeaderHeight
        // 
        nHeaderHeight.Location = new System.Drawing.Point(18, 308);
        nHeaderHeight.Name = "nHeaderHeight";
        nHeaderHeight.Size = new System.Drawing.Size(91, 20);
        nHeaderHeight.TabIndex = 5;
        // The grid takes no header height below 4.
        nHeaderHeight.Minimum = new decimal(new int[] {
            4,
            0,
            0,
            0});
        nHeaderHeight.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
        nHeaderHeight.ValueChanged += new System.EventHandler(nHeaderHeight_ValueChanged);
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Location = new System.Drawing.Point(15, 292);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(79, 13);
        label1.TabIndex = 6;
        label1.Text = "Header Height:";
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.Location = new System.Drawing.Point(112, 292);
        label2.Name = "label2";
        label2.Size = new System.Drawing.Size(71, 13);
        label2.TabIndex = 7;
        label2.Text = "Rows Height:";
        // 
        // panel1
        // 
        panel1.BackColor = System.Drawing.Color.White;
        panel1.Controls.Add(lbBackgroundColor);
        panel1.Controls.Add(vSelectedRows);
        panel1.Controls.Add(vARows);
        panel1.Controls.Add(vRows);
        panel1.Controls.Add(vHeader);
        panel1.Location = new System.Drawing.Point(282, 25);
        panel1.Name = "panel1";
        panel1.Size = new System.Drawing.Size(347, 303);
        panel1.TabIndex = 11;
        panel1.Visible = false;
        // 
        // lbBackgroundColor
        // 
        lbBackgroundColor.Cursor = System.Windows.Forms.Cursors.Hand;
        lbBackgroundColor.Dock = System.Windows.Forms.DockStyle.Fill;
        lbBackgroundColor.Location = new System.Drawing.Point(0, 200);
        lbBackgroundColor.Name = "lbBackgroundColor";
        lbBackgroundColor.Size = new System.Drawing.Size(347, 103);
        lbBackgroundColor.TabIndex = 18;
        lbBackgroundColor.Text = "BackgroundColor";
        lbBackgroundColor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        lbBackgroundColor.Click += new System.EventHandler(lbBackgroundColor_Click);
        // 
        // vSelectedRows
        // 
        vSelectedRows.Controls.Add(lbSelectedForeColor);
        vSelectedRows.Controls.Add(lbSelectedBackColor);
        vSelectedRows.Controls.Add(label19);
        vSelectedRows.Dock = System.Windows.Forms.DockStyle.Top;
        vSelectedRows.Location = new System.Drawing.Point(0, 150);
        vSelectedRows.Name = "vSelectedRows";
        vSelectedRows.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
        vSelectedRows.Size = new System.Drawing.Size(347, 50);
        vSelectedRows.TabIndex = 17;
        // 
        // lbSelectedForeColor
        // 
        lbSelectedForeColor.Cursor = System.Windows.Forms.Cursors.Hand;
        lbSelectedForeColor.Dock = System.Windows.Forms.DockStyle.Left;
        lbSelectedForeColor.Location = new System.Drawing.Point(202, 0);
        lbSelectedForeColor.Name = "lbSelectedForeColor";
        lbSelectedForeColor.Size = new System.Drawing.Size(72, 50);
        lbSelectedForeColor.TabIndex = 11;
        lbSelectedForeColor.Text = "ForeColor";
        lbSelectedForeColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lbSelectedForeColor.Click += new System.EventHandler(lbSelectedForeColor_Click);
        // 
        // lbSelectedBackColor
        // 
        lbSelectedBackColor.Cursor = System.Windows.Forms.Cursors.Hand;
        lbSelectedBackColor.Dock = System.Windows.Forms.DockStyle.Left;
        lbSelectedBackColor.Location = new System.Drawing.Point(129, 0);
        lbSelectedBackColor.Name = "lbSelectedBackColor";
        lbSelectedBackColor.Size = new System.Drawing.Size(73, 50);
        lbSelectedBackColor.TabIndex = 13;
        lbSelectedBackColor.Text = "BackColor";
        lbSelectedBackColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lbSelectedBackColor.Click += new System.EventHandler(lbSelectedBackColor_Click);
        // 
        // label19
        // 
        label19.Cursor = System.Windows.Forms.Cursors.Default;
        label19.Dock = System.Windows.Forms.DockStyle.Left;
        label19.Location = new System.Drawing.Point(20, 0);
        label19.Name = "label19";
        label19.Size = new System.Drawing.Size(109, 50);
        label19.TabIndex = 14;
        label19.Text = "SelectedRows";
        label19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        label19.Click += new System.EventHandler(label19_Click);
        // 
        // vARows
        // 
        vARows.Controls.Add(lbARowsFont);
        vARows.Controls.Add(lbARowsForeColor);
        vARows.Controls.Add(lbARowsBackColor);
        vARows.Controls.Add(label15);
        vARows.Dock = System.Windows.Forms.DockStyle.Top;
        vARows.Location = new System.Drawing.Point(0, 100);
        vARows.Name = "vARows";
        vARows.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
        vARows.Size = new System.Drawing.Size(347, 50);
        vARows.TabIndex = 16;
        // 
        // lbARowsFont
        // 
        lbARowsFont.Cursor = System.Windows.Forms.Cursors.Hand;
        lbARowsFont.Dock = System.Windows.Forms.DockStyle.Left;
        lbARowsFont.Location = new System.Drawing.Point(274, 0);
        lbARowsFont.Name = "lbARowsFont";
        lbARowsFont.Size = new System.Drawing.Size(43, 50);
        lbARowsFont.TabIndex = 12;
        lbARowsFont.Text = "Font";
        lbARowsFont.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lbARowsFont.Click += new System.EventHandler(lbARowsFont_Click);
        // 
        // lbARowsForeColor
        // 
        lbARowsForeColor.Cursor = System.Windows.Forms.Cursors.Hand;
        lbARowsForeColor.Dock = System.Windows.Forms.DockStyle.Left;
        lbARowsForeColor.Location = new System.Drawing.Point(202, 0);
        lbARowsForeColor.Name = "lbARowsForeColor";
        lbARowsForeColor.Size = new System.Drawing.Size(72, 50);
        lbARowsForeColor.TabIndex = 11;
        lbARowsForeColor.Text = "ForeColor";
        lbARowsForeColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lbARowsForeColor.Click += new System.EventHandler(lbARowsForeColor_Click);
        // 
        // lbARowsBackColor
        // 
        lbARowsBackColor.Cursor = System.Windows.Forms.Cursors.Hand;
        lbARowsBackColor.Dock = System.Windows.Forms.DockStyle.Left;
        lbARowsBackColor.Location = new System.Drawing.Point(129, 0);
        lbARowsBackColor.Name = "lbARowsBackColor";
        lbARowsBackColor.Size = new System.Drawing.Size(73, 50);
        lbARowsBackColor.TabIndex = 13;
        lbARowsBackColor.Text = "BackColor";
        lbARowsBackColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lbARowsBackColor.Click += new System.EventHandler(lbARowsBackColor_Click);
        // 
        // label15
        // 
        label15.Cursor = System.Windows.Forms.Cursors.Default;
        label15.Dock = System.Windows.Forms.DockStyle.Left;
        label15.Location = new System.Drawing.Point(20, 0);
        label15.Name = "label15";
        label15.Size = new System.Drawing.Size(109, 50);
        label15.TabIndex = 14;
        label15.Text = "AlternatingRows";
        label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        label15.Click += new System.EventHandler(label15_Click);
        // 
        // vRows
        // 
        vRows.Controls.Add(lbRowsFont);
        vRows.Controls.Add(lbRowsForeColor);
        vRows.Controls.Add(lbRowsBackColor);
        vRows.Controls.Add(label10);
        vRows.Dock = System.Windows.Forms.DockStyle.Top;
        vRows.Location = new System.Drawing.Point(0, 50);
        vRows.Name = "vRows";
        vRows.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
        vRows.Size = new System.Drawing.Size(347, 50);
        vRows.TabIndex = 15;
        // 
        // lbRowsFont
        // 
        lbRowsFont.Cursor = System.Windows.Forms.Cursors.Hand;
        lbRowsFont.Dock = System.Windows.Forms.DockStyle.Left;
        lbRowsFont.Location = new System.Drawing.Point(274, 0);
        lbRowsFont.Name = "lbRowsFont";
        lbRowsFont.Size = new System.Drawing.Size(43, 50);
        lbRowsFont.TabIndex = 12;
        lbRowsFont.Text = "Font";
        lbRowsFont.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lbRowsFont.Click += new System.EventHandler(lbRowsFont_Click);
        // 
        // lbRowsForeColor
        // 
        lbRowsForeColor.Cursor = System.Windows.Forms.Cursors.Hand;
        lbRowsForeColor.Dock = System.Windows.Forms.DockStyle.Left;
        lbRowsForeColor.Location = new System.Drawing.Point(202, 0);
        lbRowsForeColor.Name = "lbRowsForeColor";
        lbRowsForeColor.Size = new System.Drawing.Size(72, 50);
        lbRowsForeColor.TabIndex = 11;
        lbRowsForeColor.Text = "ForeColor";
        lbRowsForeColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lbRowsForeColor.Click += new System.EventHandler(lbRowsForeColor_Click);
        // 
        // lbRowsBackColor
        // 
        lbRowsBackColor.Cursor = System.Windows.Forms.Cursors.Hand;
        lbRowsBackColor.Dock = System.Windows.Forms.DockStyle.Left;
        lbRowsBackColor.Location = new System.Drawing.Point(129, 0);
        lbRowsBackColor.Name = "lbRowsBackColor";
        lbRowsBackColor.Size = new System.Drawing.Size(73, 50);
        lbRowsBackColor.TabIndex = 13;
        lbRowsBackColor.Text = "BackColor";
        lbRowsBackColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lbRowsBackColor.Click += new System.EventHandler(lbRowsBackColor_Click);
        // 
        // label10
        // 
        label10.Cursor = System.Windows.Forms.Cursors.Default;
        label10.Dock = System.Windows.Forms.DockStyle.Left;
        label10.Location = new System.Drawing.Point(20, 0);
        label10.Name = "label10";
        label10.Size = new System.Drawing.Size(109, 50);
        label10.TabIndex = 14;
        label10.Text = "Rows";
        label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        label10.Click += new System.EventHandler(label10_Click);
        // 
        // vHeader
        // 
        vHeader.Controls.Add(lbHeaderFont);
        vHeader.Controls.Add(lbHeaderForeColor);
        vHeader.Controls.Add(lbHeaderBackColor);
        vHeader.Controls.Add(label6);
        vHeader.Dock = System.Windows.Forms.DockStyle.Top;
        vHeader.Location = new System.Drawing.Point(0, 0);
        vHeader.Name = "vHeader";
        vHeader.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
        vHeader.Size = new System.Drawing.Size(347, 50);
        vHeader.TabIndex = 14;
        // 
        // lbHeaderFont
        // 
        lbHeaderFont.Cursor = System.Windows.Forms.Cursors.Hand;
        lbHeaderFont.Dock = System.Windows.Forms.DockStyle.Left;
        lbHeaderFont.Location = new System.Drawing.Point(274, 0);
        lbHeaderFont.Name = "lbHeaderFont";
        lbHeaderFont.Size = new System.Drawing.Size(43, 50);
        lbHeaderFont.TabIndex = 12;
        lbHeaderFont.Text = "Font";
        lbHeaderFont.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lbHeaderFont.Click += new System.EventHandler(lbHeaderFont_Click);
        // 
        // lbHeaderForeColor
        // 
        lbHeaderForeColor.Cursor = System.Windows.Forms.Cursors.Hand;
        lbHeaderForeColor.Dock = System.Windows.Forms.DockStyle.Left;
        lbHeaderForeColor.Location = new System.Drawing.Point(202, 0);
        lbHeaderForeColor.Name = "lbHeaderForeColor";
        lbHeaderForeColor.Size = new System.Drawing.Size(72, 50);
        lbHeaderForeColor.TabIndex = 11;
        lbHeaderForeColor.Text = "ForeColor";
        lbHeaderForeColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lbHeaderForeColor.Click += new System.EventHandler(lbHeaderForeColor_Click);
        // 
        // lbHeaderBackColor
        // 
        lbHeaderBackColor.Cursor = System.Windows.Forms.Cursors.Hand;
        lbHeaderBackColor.Dock = System.Windows.Forms.DockStyle.Left;
        lbHeaderBackColor.Location = new System.Drawing.Point(129, 0);
        lbHeaderBackColor.Name = "lbHeaderBackColor";
        lbHeaderBackColor.Size = new System.Drawing.Size(73, 50);
        lbHeaderBackColor.TabIndex = 13;
        lbHeaderBackColor.Text = "BackColor";
        lbHeaderBackColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lbHeaderBackColor.Click += new System.EventHandler(lbHeaderBackColor_Click);
        // 
        // label6
        // 
        label6.Cursor = System.Windows.Forms.Cursors.Default;
        label6.Dock = System.Windows.Forms.DockStyle.Left;
        label6.Location = new System.Drawing.Point(20, 0);
        label6.Name = "label6";
        label6.Size = new System.Drawing.Size(109, 50);
        label6.TabIndex = 14;
        label6.Text = "Header";
        label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        label6.Click += new System.EventHandler(label6_Click);
        // 
        // btCancel
        // 
        btCancel.Location = new System.Drawing.Point(544, 342);
        btCancel.Name = "btCancel";
        btCancel.Size = new System.Drawing.Size(85, 25);
        btCancel.TabIndex = 12;
        btCancel.Text = "Cancel";
        btCancel.UseVisualStyleBackColor = true;
        btCancel.Click += new System.EventHandler(btCancel_Click);
        // 
        // btOK
        // 
        btOK.Location = new System.Drawing.Point(453, 342);
        btOK.Name = "btOK";
        btOK.Size = new System.Drawing.Size(85, 25);
        btOK.TabIndex = 13;
        btOK.Text = "OK";
        btOK.UseVisualStyleBackColor = true;
        btOK.Click += new System.EventHandler(btOK_Click);
        // 
        // btUp
        // 
        btUp.Image = (System.Drawing.Image)resources.GetObject("btUp.Image");
        btUp.Location = new System.Drawing.Point(239, 25);
        btUp.Name = "btUp";
        btUp.Size = new System.Drawing.Size(28, 25);
        btUp.TabIndex = 17;
        btUp.UseVisualStyleBackColor = true;
        btUp.Click += new System.EventHandler(btUp_Click);
        // 
        // btDown
        // 
        btDown.Image = (System.Drawing.Image)resources.GetObject("btDown.Image");
        btDown.Location = new System.Drawing.Point(239, 56);
        btDown.Name = "btDown";
        btDown.Size = new System.Drawing.Size(28, 25);
        btDown.TabIndex = 18;
        btDown.UseVisualStyleBackColor = true;
        btDown.Click += new System.EventHandler(btDown_Click);
        // 
        // label3
        // 
        label3.AutoSize = true;
        label3.Location = new System.Drawing.Point(279, 9);
        label3.Name = "label3";
        label3.Size = new System.Drawing.Size(38, 13);
        label3.TabIndex = 19;
        label3.Text = "Styles:";
        // 
        // checkedListBox1
        // 
        checkedListBox1.FormattingEnabled = true;
        checkedListBox1.Location = new System.Drawing.Point(15, 25);
        checkedListBox1.Name = "checkedListBox1";
        checkedListBox1.Size = new System.Drawing.Size(221, 259);
        checkedListBox1.TabIndex = 20;
        checkedListBox1.SelectedIndexChanged += new System.EventHandler(checkedListBox1_SelectedIndexChanged);
        // 
        // cbSelectAll
        // 
        cbSelectAll.AutoSize = true;
        cbSelectAll.Checked = true;
        cbSelectAll.CheckState = System.Windows.Forms.CheckState.Checked;
        cbSelectAll.Location = new System.Drawing.Point(18, 8);
        cbSelectAll.Name = "cbSelectAll";
        cbSelectAll.Size = new System.Drawing.Size(99, 17);
        cbSelectAll.TabIndex = 21;
        cbSelectAll.Text = "DataGridViews:";
        cbSelectAll.UseVisualStyleBackColor = true;
        cbSelectAll.CheckedChanged += new System.EventHandler(cbSelectAll_CheckedChanged);
        // 
        // timer1
        // 
        timer1.Interval = 300;
        timer1.Tick += new System.EventHandler(timer1_Tick);
        // 
        // DataGridViewStylerDialog
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(641, 378);
        Controls.Add(cbSelectAll);
        Controls.Add(checkedListBox1);
        Controls.Add(label3);
        Controls.Add(panel1);
        Controls.Add(btUp);
        Controls.Add(btDown);
        Controls.Add(btOK);
        Controls.Add(btCancel);
        Controls.Add(label2);
        Controls.Add(label1);
        Controls.Add(nHeaderHeight);
        Controls.Add(nRowsHeight);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        MinimumSize = new System.Drawing.Size(625, 385);
        Name = "DataGridViewStylerDialog";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = "DataGridViewStyler";
        Load += new System.EventHandler(DataGridViewStylerDialog_Load);
        ((System.ComponentModel.ISupportInitialize)(nRowsHeight)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(nHeaderHeight)).EndInit();
        panel1.ResumeLayout(false);
        vSelectedRows.ResumeLayout(false);
        vARows.ResumeLayout(false);
        vRows.ResumeLayout(false);
        vHeader.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }
}
