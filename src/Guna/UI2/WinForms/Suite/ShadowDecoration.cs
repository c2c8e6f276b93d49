using System.ComponentModel;
using System.Windows.Forms;

namespace Guna.UI2.WinForms.Suite
{
    /// <summary>
    /// Shadow settings of a control: whether it has one, and the control it belongs to.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    internal class ShadowDecoration
    {
        private bool enabled;

        public ShadowDecoration()
        {
        }

        public ShadowDecoration(Control parent)
        {
            Parent = parent;
        }

        [Browsable(false)]
        public Control Parent { get; set; }

        [DefaultValue(false)]
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                Parent?.Invalidate();
            }
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
