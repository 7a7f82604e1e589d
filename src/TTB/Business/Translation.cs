namespace TTB.Business
{
    /// <summary>
    /// A row of translation as TranslationDao maps it.
    /// </summary>
    public class Translation
    {
        public string En { get; set; }
        public string Zhtw { get; set; }
        public string Zhcn { get; set; }
    }
}
