/*
 * Font alias constants: BoldFont uses GeologicaSemiBold, SemiboldFont uses GeologicaRegular and
 * RegularFont uses GeologicaLight.
 */
namespace Dalreren.Sysanex.Common.Maui.Resources.Styles
{
    public static class BionicFonts
    {
        public const string BoldFont = "GeologicaSemiBold";
        public const string SemiboldFont = "GeologicaRegular";
        public const string RegularFont = "GeologicaLight";
    }
}
