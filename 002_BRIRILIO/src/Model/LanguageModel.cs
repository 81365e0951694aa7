namespace BRIRILIO.Model
{
    public abstract class LanguageModel
    {
        public string LangCode { get; set; }
        public string[] Langs { get; set; }
        /// <summary>
        /// The first line of a .lang file is its display name; translations follow it.
        /// </summary>
        public virtual string LangName => Langs[0];
    }

    public class DefaultLanguage : LanguageModel
    {
        public override string LangName => "中文";
    }

    public class CustomLanguage : LanguageModel
    {
        public CustomLanguage(string code, string[] lines)
        {
            LangCode = code;
            Langs = lines;
        }
    }
}
