namespace TTB.Business
{
    /// <summary>
    /// A row of translation as TranslationDao maps it.
    /// </summary>
    public class Translation
    {
        /// <summary>
        /// The PlayerPrefs key of the chosen language, saved as the Language value.
        /// </summary>
        public const string KEY_LANGUAGE_SETTING = "language_setting";

        /// <summary>
        /// Saved by value: 2, 3 and 4 are read back as zhtw, zhcn and jp, anything else as en.
        /// </summary>
        public enum Language
        {
            en = 1,
            zhtw = 2,
            zhcn = 3,
            jp = 4
        }

        public string En { get; set; }
        public string Zhtw { get; set; }
        public string Zhcn { get; set; }
    }
}
