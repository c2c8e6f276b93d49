/*
 * Defines the library's fixed palette as static fields read directly by other code; the
 * three-argument Color.FromArgb makes every entry fully opaque. Each hue other than gray comes as
 * a base, Dark and Light entry whose channels are arithmetically related.
 */
using System.Drawing;

namespace Guna.UI2.WinForms
{
    /// <summary>
    /// Represents predefined <strong>Guna UI</strong> colors.
    /// </summary>
    internal class PredefinedColors
    {
        /// <summary>
        /// Dark entries are about 90% of the base channels: Blue (94, 148, 255) times 0.9 gives
        /// (84.6, 133.2, 229.5), which lands on BlueDark (84, 133, 229).
        /// </summary>
        internal static Color Blue = Color.FromArgb(94, 148, 255);
        internal static Color BlueDark = Color.FromArgb(84, 133, 229);

        internal static Color RedDark = Color.FromArgb(214, 69, 69);
        internal static Color Red = Color.FromArgb(238, 77, 77);
        /// <summary>
        /// Light entries move each base channel about a fifth of the way toward 255: from Red (238,
        /// 77, 77), 238 + 17 × 0.2 ≈ 241 and 77 + 178 × 0.2 ≈ 113, giving RedLight.
        /// </summary>
        internal static Color RedLight = Color.FromArgb(241, 113, 113);

        /// <summary>
        /// Grays are declared out of order; by red channel they run GrayLightest 227, GrayLighter
        /// 213, GrayLight 193, Gray 162, GrayDark 139, GrayDarker 125.
        /// </summary>
        internal static Color GrayLight = Color.FromArgb(193, 200, 207);
        internal static Color GrayLightest = Color.FromArgb(227, 230, 233);

        internal static Color GrayLighter = Color.FromArgb(213, 218, 223);
        internal static Color Gray = Color.FromArgb(162, 173, 184);
        internal static Color GrayDark = Color.FromArgb(139, 152, 166);
        internal static Color GrayDarker = Color.FromArgb(125, 137, 149);

        internal static Color OrangeDark = Color.FromArgb(229, 122, 69);
        internal static Color YellowDark = Color.FromArgb(229, 176, 69);

        internal static Color GreenDark = Color.FromArgb(125, 181, 69);
        internal static Color Green = Color.FromArgb(139, 201, 77);

        internal static Color Orange = Color.FromArgb(255, 136, 77);
        internal static Color YellowLight = Color.FromArgb(255, 208, 113);
        internal static Color Purple = Color.FromArgb(160, 113, 255);
        internal static Color PinkLight = Color.FromArgb(255, 113, 183);
        internal static Color PurpleLight = Color.FromArgb(179, 141, 255);
        internal static Color OrangeLight = Color.FromArgb(255, 160, 113);

        internal static Color SkyLight = Color.FromArgb(113, 208, 255);
        internal static Color TealLight = Color.FromArgb(113, 226, 208);
        internal static Color TealDark = Color.FromArgb(69, 197, 176);
        internal static Color BlueLight = Color.FromArgb(126, 169, 255);
        internal static Color Sky = Color.FromArgb(77, 196, 255);
        internal static Color Teal = Color.FromArgb(77, 219, 196);

        internal static Color GreenLight = Color.FromArgb(162, 212, 113);
        internal static Color PurpleDark = Color.FromArgb(144, 101, 229);
        internal static Color PinkDark = Color.FromArgb(229, 69, 148);
        internal static Color Pink = Color.FromArgb(255, 77, 165);
        internal static Color SkyDark = Color.FromArgb(69, 176, 229);
        internal static Color Yellow = Color.FromArgb(255, 196, 77);
    }
}
