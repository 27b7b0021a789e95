// Stand-in for the Localization package's LocalesProvider: the project's locales in order.
using System.Collections.Generic;

namespace UnityEngine.Localization.Settings
{
    public class LocalesProvider
    {
        public List<Locale> Locales { get; } = new List<Locale> { new Locale("English"), new Locale("Korean") };
    }
}
