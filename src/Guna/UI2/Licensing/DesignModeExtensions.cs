/*
 * Reports whether a WinForms control, or any control above it in its Parent chain, is in design
 * mode. Both public extension methods share one recursive check. It reads the non-public
 * DesignMode property through reflection, so any failure during the lookup or read is turned into
 * false.
 */
using Guna.UI2.Licensing.LightJson;
using System.Windows.Forms;
using System.Reflection;

namespace Guna.UI2.Licensing
{
    #region

    internal static class DesignModeExtensions
    {
        public static bool IsInDesignMode(this Control control)
        {
            return CheckDesignMode(control);
        }

        public static bool IsUserControlInDesignMode(this UserControl control)
        {
            return CheckDesignMode(control);
        }

        static bool CheckDesignMode(Control control)
        {
            try
            {
                // The property is looked up on the runtime type, and any exception here, including
                // a null lookup result, lands in the catch and returns false.
                bool designMode = (bool)control.GetType().GetProperty("DesignMode", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control, null);
                if (control.Parent != null)
                {
                    // Combining with OR gives true as soon as the control or any ancestor reports
                    // design mode.
                    designMode |= CheckDesignMode(control.Parent);
                }

                return designMode;
            }
            catch { return false; }
        }
    }

    #endregion
}
