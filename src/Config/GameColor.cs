/*
 * Shared UI colors as #RRGGBB hex strings. Because they are const, their values are copied into
 * calling code when it is compiled, so changing one requires rebuilding the code that uses it.
 */
namespace Galletor.Hunter.Config
{
    public static class GameColor
    {
        public const string GREEN_1 = "#4FDD09";
        public const string GREEN_2 = "#57F10B";

        public const string RED_1 = "#E30BFD";
        public const string RED_2 = "#E41401";

        public const string BLUR_1 = "#3F90FF";
        public const string YELLOW_1 = "#F6D000";
        public const string YELLOW_2 = "#F8C888";
        public const string YELLOW_3 = "#ff7800";
        public const string YELLOW_4 = "#B58240";
        /// <summary>
        /// Same value as YELLOW_2, but a separate constant, so editing one leaves the other
        /// unchanged.
        /// </summary>
        public const string YELLOW_5 = "#F8C888";

        public const string GRAY_1 = "#B8B8B8";
        public const string GRAY_2 = "#414141";
        public const string GRAY_3 = "#606060";
        public const string GRAY_4 = "#7E7E7E";
    }
}
