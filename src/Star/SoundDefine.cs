/*
 * Holds shared sound constants: the three playback categories and their names, load states, the
 * settings file name and file extensions, default BGM fade times, and the table of built-in sound
 * data.
 */
namespace Star
{
    public static class SoundDefine
    {
        public enum eCategory
        {
            BGM = 0,
            SE,
            VOICE,

            Num
        }
        /// <summary>
        /// Indexed by eCategory, so the entries must stay in the enum's order and their count must
        /// match eCategory.Num, which is 3.
        /// </summary>
        public static readonly string[] CATEGORY_NAMES =
        {
            "BGM",
            "SE",
            "Voice"
        };
        /// <summary>
        /// Static field initializers run in textual order, so these lookups work only because
        /// CATEGORY_NAMES is declared above them.
        /// </summary>
        public static readonly string CATEGORY_BGM      = CATEGORY_NAMES[(int)eCategory.BGM];
        public static readonly string CATEGORY_SE       = CATEGORY_NAMES[(int)eCategory.SE];
        public static readonly string CATEGORY_VOICE    = CATEGORY_NAMES[(int)eCategory.VOICE];

        public enum eLoadStatus
        {
            None,
            Loading,
            Loaded,
        }

        public const string ACF_FILE_NAME = "Star.acf";

        public const string EXT_ACF = ".acf";
        public const string EXT_ACB = ".acb";
        public const string EXT_AWB = ".awb";

        /// <summary>
        /// Both fade times are in milliseconds.
        /// </summary>
        public const int BGM_DEFAULT_FADE_IN_MILI_SEC   = 800;
        public const int BGM_DEFAULT_FADE_OUT_MILI_SEC  = 800;

        public const int CATEGORY_NUM       = (int)eCategory.Num;

        /// <summary>
        /// Each row holds a name followed by its .acb and .awb file names.
        /// </summary>
        public static readonly string[,] BUILTIN_DATAS =
        {
            // BuiltInHolder
            {
                "BGM_builtin",
                "BGM_builtin.acb",
                "BGM_builtin.awb",
            },
            {
                "System",
                "System.acb",
                string.Empty    // SE を内包していないモノです。
            },
        };
    }
}
