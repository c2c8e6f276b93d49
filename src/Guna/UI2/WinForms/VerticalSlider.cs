/*
 * A vertical scroll bar whose only change from the base VScrollBar is the native window style it
 * is created with; scrolling behaviour comes from the base class.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof (Button))]
    [Description("A vertical Slider control")]
    internal class VerticalSlider : VScrollBar
    {
        public VerticalSlider()
        {
        }

        /// <summary>
        /// Windows Forms reads this when the handle is created, so the style applies only at
        /// creation or recreation.
        /// </summary>
        protected override CreateParams CreateParams
        {
            [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                CreateParams createParams = base.CreateParams;
                // The OR keeps every bit the base class set and adds the lowest bit.
                int num = createParams.Style | 1;
                createParams.Style = num;
                return createParams;
            }
        }
    }
}
