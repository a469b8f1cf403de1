/*
 * Holds display names for the supported languages, a shared empty alternates array and fixed
 * numeric language identifiers. GetLanguageId turns a language name or short code into one of
 * those numbers for callers.
 */
namespace TalmeRen.Handwriting.Model
{
    /// <summary>
    /// 常量类
    /// </summary>
    public class Constants
    {
        public const string ChineseSimplified = "中文";
        public const string ChineseTraditional = "繁體中文";
        public const string English = "English";
        public const string France = "Langue française";
        /// <summary>
        /// A single shared zero-length array, so callers can return "no alternates" without
        /// allocating each time.
        /// </summary>
        public static readonly string[] EmptyAlternates = new string[0];
        public static readonly int ChsLanguageId = 2052;
        public static readonly int ChsTroditionLanguageId = 31747;
        public static readonly int EnLanguageId = 1033;
        public static readonly int FranceLanguageId = 1036;

        /// <summary>
        /// Matches only the listed display names and short codes, case-sensitively. Any other
        /// string, including null and the ChineseSimplified name, falls through to the 2052
        /// default. For example, "fr" gives 1036, "zh-CHT" gives 31747 and "xx" gives 2052.
        /// </summary>
        public static int GetLanguageId(string language)
        {
            int languageId = 2052;
            switch (language)
            {
                case ChineseTraditional:
                case "zh-CHT":
                    languageId = 31747;
                    break;
                case "zh-CHS":
                    languageId = 2052;
                    break;
                case France:
                case "fr":
                    languageId = 1036;
                    break;
                case English:
                case "en":
                    // English and "en" return 2057. Only "en-us" returns 1033, the value held in
                    // EnLanguageId.
                    languageId = 2057;
                    break;
                case "ぬねそせ":
                case "ko":
                    languageId = 1042;
                    break;
                case "en-us":
                    languageId = 1033;
                    break;
                default:
                    break;
            }
            return languageId;
        }
    }
}
