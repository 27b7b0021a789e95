// Stand-in for the Localization package's LocalizationSettings: its start-up is done at once, the
// project's locales are English then Korean, and the selected locale is kept.
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization.Settings
{
    public static class LocalizationSettings
    {
        public static AsyncOperationHandle InitializationOperation { get; } = new AsyncOperationHandle();

        public static LocalesProvider AvailableLocales { get; } = new LocalesProvider();

        public static Locale SelectedLocale { get; set; } = AvailableLocales.Locales[0];
    }
}
