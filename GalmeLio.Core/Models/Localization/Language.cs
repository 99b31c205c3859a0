namespace GalmeLio.Core.Models.Localization
{
    /// <summary>
    /// A selectable language. All three fields are plain strings with no checks.
    /// </summary>
    public class Language
    {
        public string FullName { get; set; }

        public string ShortName { get; set; }

        public string Icon { get; set; }
    }
}
