/*
 * Defines fixed colors grouped by hue into blue, yellow, gray, green, red and orange ranges, plus
 * a three-entry chart set and two standalone colors. Each value is parsed once, when the class is
 * first used, from a six-digit hex string through Color.FromArgb, which yields a fully opaque
 * color when no alpha digits are given. The fields are static readonly, so every reader shares the
 * same Color instances and the references cannot be reassigned. Nothing here reads the
 * application's resources; ColorTokens looks up its colors separately by name at run time.
 */
namespace Dalreren.Sysanex.Common.Maui.Resources.Styles
{
    public static class ColorPrimitives
    {
        // ─── Blue palette ───
        public static readonly Microsoft.Maui.Graphics.Color Blue700 = Microsoft.Maui.Graphics.Color.FromArgb("#005D93");
        /// <summary>
        /// Each hue range has numbered steps from 600 down to 100 plus one extra neutral shade.
        /// From Blue500 down to Blue100 the values get lighter: the blue channel rises from 0xBB
        /// (187) to 0xFB (251).
        /// </summary>
        public static readonly Microsoft.Maui.Graphics.Color Blue600 = Microsoft.Maui.Graphics.Color.FromArgb("#004D7A");
        public static readonly Microsoft.Maui.Graphics.Color Blue500 = Microsoft.Maui.Graphics.Color.FromArgb("#0076BB");
        public static readonly Microsoft.Maui.Graphics.Color Blue400 = Microsoft.Maui.Graphics.Color.FromArgb("#4098CC");
        public static readonly Microsoft.Maui.Graphics.Color Blue300 = Microsoft.Maui.Graphics.Color.FromArgb("#80BBDD");
        public static readonly Microsoft.Maui.Graphics.Color Blue200 = Microsoft.Maui.Graphics.Color.FromArgb("#BFDDEE");
        public static readonly Microsoft.Maui.Graphics.Color Blue100 = Microsoft.Maui.Graphics.Color.FromArgb("#EFF6FB");
        public static readonly Microsoft.Maui.Graphics.Color BlueNeutral300 = Microsoft.Maui.Graphics.Color.FromArgb("#E2F0F8");

        // ─── Yellow palette ───
        public static readonly Microsoft.Maui.Graphics.Color Yellow600 = Microsoft.Maui.Graphics.Color.FromArgb("#D29922");
        /// <summary>
        /// In the yellow range each step from 600 to 100 is lighter than the one before it, for
        /// example the green channel climbs from 0x99 (153) in Yellow600 to 0xF8 (248) in
        /// Yellow100.
        /// </summary>
        public static readonly Microsoft.Maui.Graphics.Color Yellow500 = Microsoft.Maui.Graphics.Color.FromArgb("#F5BC47");
        public static readonly Microsoft.Maui.Graphics.Color Yellow400 = Microsoft.Maui.Graphics.Color.FromArgb("#F8CD75");
        public static readonly Microsoft.Maui.Graphics.Color Yellow300 = Microsoft.Maui.Graphics.Color.FromArgb("#FADEA3");
        public static readonly Microsoft.Maui.Graphics.Color Yellow200 = Microsoft.Maui.Graphics.Color.FromArgb("#FDEED1");
        public static readonly Microsoft.Maui.Graphics.Color Yellow100 = Microsoft.Maui.Graphics.Color.FromArgb("#FEF8EB");
        public static readonly Microsoft.Maui.Graphics.Color YellowNeutral300 = Microsoft.Maui.Graphics.Color.FromArgb("#FFF4D6");

        // ─── Gray palette ───
        public static readonly Microsoft.Maui.Graphics.Color Gray600 = Microsoft.Maui.Graphics.Color.FromArgb("#404040");
        /// <summary>
        /// The grays have equal red, green and blue digits and run from 0x40 (64) per channel in
        /// Gray600 to 0xFA (250) in Gray100. GrayNeutral300 at 0xF2 (242) falls between Gray300
        /// (220) and Gray200 (246).
        /// </summary>
        public static readonly Microsoft.Maui.Graphics.Color Gray500 = Microsoft.Maui.Graphics.Color.FromArgb("#767676");
        public static readonly Microsoft.Maui.Graphics.Color Gray400 = Microsoft.Maui.Graphics.Color.FromArgb("#BFBFBF");
        public static readonly Microsoft.Maui.Graphics.Color Gray300 = Microsoft.Maui.Graphics.Color.FromArgb("#DCDCDC");
        public static readonly Microsoft.Maui.Graphics.Color Gray200 = Microsoft.Maui.Graphics.Color.FromArgb("#F6F6F6");
        public static readonly Microsoft.Maui.Graphics.Color Gray100 = Microsoft.Maui.Graphics.Color.FromArgb("#FAFAFA");
        public static readonly Microsoft.Maui.Graphics.Color GrayNeutral300 = Microsoft.Maui.Graphics.Color.FromArgb("#F2F2F2");

        // ─── Green palette ───
        public static readonly Microsoft.Maui.Graphics.Color Green600 = Microsoft.Maui.Graphics.Color.FromArgb("#00997D");
        /// <summary>
        /// Every green step has a zero red channel up to Green300. The green channel reaches 0xFF
        /// from Green200 onward, and past that point the lighter steps differ only in their red and
        /// blue digits.
        /// </summary>
        public static readonly Microsoft.Maui.Graphics.Color Green500 = Microsoft.Maui.Graphics.Color.FromArgb("#00A385");
        public static readonly Microsoft.Maui.Graphics.Color Green400 = Microsoft.Maui.Graphics.Color.FromArgb("#00C29F");
        public static readonly Microsoft.Maui.Graphics.Color Green300 = Microsoft.Maui.Graphics.Color.FromArgb("#00CCA7");
        public static readonly Microsoft.Maui.Graphics.Color Green200 = Microsoft.Maui.Graphics.Color.FromArgb("#ADFFEF");
        public static readonly Microsoft.Maui.Graphics.Color Green100 = Microsoft.Maui.Graphics.Color.FromArgb("#EBFFFB");
        public static readonly Microsoft.Maui.Graphics.Color GreenNeutral100 = Microsoft.Maui.Graphics.Color.FromArgb("#D6FFF7");

        // ─── Red palette ───
        public static readonly Microsoft.Maui.Graphics.Color Red600 = Microsoft.Maui.Graphics.Color.FromArgb("#7A0000");
        /// <summary>
        /// Red500, Red400 and Red300 differ only in their red channel: 0xCC (204), 0xE9 (233) and
        /// 0xF5 (245). Red200 and Red100 keep red at 0xFF and lighten by raising green and blue
        /// together.
        /// </summary>
        public static readonly Microsoft.Maui.Graphics.Color Red500 = Microsoft.Maui.Graphics.Color.FromArgb("#CC0000");
        public static readonly Microsoft.Maui.Graphics.Color Red400 = Microsoft.Maui.Graphics.Color.FromArgb("#E90000");
        public static readonly Microsoft.Maui.Graphics.Color Red300 = Microsoft.Maui.Graphics.Color.FromArgb("#F50000");
        public static readonly Microsoft.Maui.Graphics.Color Red200 = Microsoft.Maui.Graphics.Color.FromArgb("#FFADAD");
        public static readonly Microsoft.Maui.Graphics.Color Red100 = Microsoft.Maui.Graphics.Color.FromArgb("#FFEBEB");
        public static readonly Microsoft.Maui.Graphics.Color RedNeutral100 = Microsoft.Maui.Graphics.Color.FromArgb("#FFDBDB");

        // ─── Orange palette ───
        public static readonly Microsoft.Maui.Graphics.Color Orange600 = Microsoft.Maui.Graphics.Color.FromArgb("#C97C08");
        /// <summary>
        /// Orange300 has the full red channel 0xFF and no blue. Orange200, Orange100 and
        /// OrangeNeutral100 also keep 0xFF red but add blue, which moves them toward white.
        /// </summary>
        public static readonly Microsoft.Maui.Graphics.Color Orange500 = Microsoft.Maui.Graphics.Color.FromArgb("#CC8900");
        public static readonly Microsoft.Maui.Graphics.Color Orange400 = Microsoft.Maui.Graphics.Color.FromArgb("#EB9D00");
        public static readonly Microsoft.Maui.Graphics.Color Orange300 = Microsoft.Maui.Graphics.Color.FromArgb("#FFAB00");
        public static readonly Microsoft.Maui.Graphics.Color Orange200 = Microsoft.Maui.Graphics.Color.FromArgb("#FFEECC");
        public static readonly Microsoft.Maui.Graphics.Color Orange100 = Microsoft.Maui.Graphics.Color.FromArgb("#FFF8EB");
        public static readonly Microsoft.Maui.Graphics.Color OrangeNeutral100 = Microsoft.Maui.Graphics.Color.FromArgb("#FFF1D6");

        // ─── Chart colors ───
        public static readonly Microsoft.Maui.Graphics.Color Chart100 = Microsoft.Maui.Graphics.Color.FromArgb("#E4B599");
        /// <summary>
        /// The chart entries are three separate colors numbered 100 to 300, not a lightness scale.
        /// ColorTokens exposes five chart tokens by name, and nothing here maps one set onto the
        /// other.
        /// </summary>
        public static readonly Microsoft.Maui.Graphics.Color Chart200 = Microsoft.Maui.Graphics.Color.FromArgb("#80DDD1");
        public static readonly Microsoft.Maui.Graphics.Color Chart300 = Microsoft.Maui.Graphics.Color.FromArgb("#F67459");

        // ─── Direct colors ───
        public static readonly Microsoft.Maui.Graphics.Color White = Microsoft.Maui.Graphics.Color.FromArgb("#FFFFFF");
        /// <summary>
        /// White above is a fixed opaque color, unlike ColorTokens.White, which is looked up in the
        /// application resources on each read. Red700's red channel 0xB2 (178) lies between Red600
        /// (0x7A, 122) and Red500 (0xCC, 204).
        /// </summary>
        public static readonly Microsoft.Maui.Graphics.Color Red700 = Microsoft.Maui.Graphics.Color.FromArgb("#B20000");
    }
}
