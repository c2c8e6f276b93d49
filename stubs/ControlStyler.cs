// Stand-in for outside code: the styler that ShadowPanel applies when its handle is created.
// Nothing in this project shows what it does, so this stand-in does nothing.
namespace ControlStyling
{
    internal static class ControlStyler
    {
        internal static void Apply(System.Windows.Forms.Control control)
        {
        }
    }
}
