namespace TTB.Business
{
    /// <summary>
    /// A row of translation_new as TranslationDao maps it.
    /// </summary>
    public class TranslationNew
    {
        public string Key { get; set; }
        public string Eng { get; set; }
        public string Cn { get; set; }
        public string Zh { get; set; }
        public string Jp { get; set; }
    }
}
