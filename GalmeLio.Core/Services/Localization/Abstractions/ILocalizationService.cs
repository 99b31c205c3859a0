/*
 * Looks up localized strings by name, lists the supported languages, and sets or reads the current
 * language; one setter overload takes a short name, the other takes none.
 */
using GalmeLio.Core.Models.Localization;
using System.Collections.Generic;

namespace GalmeLio.Core.Services.Localization.Abstractions
{
    public interface ILocalizationService
    {
        string GetString(string name);

        List<Language> GetSupportedLanguages();

        void SetCurrentLanguage(string shortName);

        void SetCurrentLanguage();

        Language GetCurrentLanguage();
    }
}
