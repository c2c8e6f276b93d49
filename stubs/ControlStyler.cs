// Stand-in for outside code: the styler that ShadowPanel applies when its handle is created.
// Nothing in this project shows what it does, so this stand-in does nothing.
namespace G22190F0D5B1120504B3E00280003060D0F0F
{
    internal static class ControlStyler
    {
        internal static void Apply(System.Windows.Forms.Control control)
        {
        }
    }
}
