/*
 * Keeps the language choice: a fixed list of two languages, a short code stored in Preferences
 * under the key "{currentLanguage}", and the Localization resource class's Culture set from that
 * code. The parameterless SetCurrentLanguage reapplies the stored code, or the device-derived
 * default when none is stored, and GetString reads strings through the culture set this way.
 */
using GalmeLio.Core.Models.Localization;
using GalmeLio.Core.Resources;
using Xamarin.Essentials;
using System.Collections.Generic;
using GalmeLio.Core.Services.Localization.Abstractions;
using System.Linq;
using System.Reflection;
using System.Globalization;

namespace GalmeLio.Core.Services.Localization
{
    public class LocalizationService : ILocalizationService
    {
        readonly List<Language> languages = new List<Language>
        {
            new Language
            {
                FullName = "English",
                ShortName = "en",
                Icon = "ic_uk.png",
            },
            new Language
            {
                FullName = "Français",
                ShortName = "fr",
                Icon = "ic_fr.png",
            }
        };

        public string GetString(string name)
        {
            // Reflection looks the name up as a public static property of the Localization
            // resource class. An unknown name makes GetProperty return null, and the call then
            // throws NullReferenceException.
            return typeof(GalmeLio.Core.Resources.Localization).GetProperty(name, BindingFlags.Static | BindingFlags.Public).GetValue(null).ToString();
        }

        public List<Language> GetSupportedLanguages()
        {
            // This returns the field itself, so a caller that changes the list also changes what
            // GetCurrentLanguage can match.
            return languages;
        }

        public void SetCurrentLanguage(string shortName)
        {
            Preferences.Set("{currentLanguage}", shortName);
            GalmeLio.Core.Resources.Localization.Culture = new CultureInfo(shortName);
        }

        public void SetCurrentLanguage()
        {
            var langInfo = Preferences.Get("{currentLanguage}", GetDefaultLanguageCode());
            GalmeLio.Core.Resources.Localization.Culture = new CultureInfo(langInfo);
        }

        public Language GetCurrentLanguage()
        {
            var currentLang = Preferences.Get("{currentLanguage}", GetDefaultLanguageCode());
            // The result is null when the stored code matches no ShortName in the list.
            var current = languages.FirstOrDefault(l => l.ShortName == currentLang);
            return current;
        }

        private string GetDefaultLanguageCode()
        {
            var defaultCulture = CultureInfo.CurrentCulture.Name;
            // The match is a substring test on the culture name, tried in list order. For example,
            // fr-CA contains fr and gives fr, while de-DE matches neither and falls back to en.
            var currentLanguage = languages.FirstOrDefault(l => defaultCulture.Contains(l.ShortName));
            return currentLanguage == null ? "en" : currentLanguage.ShortName;
        }
    }
}
