// Stand-in for the Localization package's Locale: its name.
namespace UnityEngine.Localization
{
    public class Locale
    {
        public Locale(string localeName)
        {
            LocaleName = localeName;
        }

        public string LocaleName { get; }
    }
}
