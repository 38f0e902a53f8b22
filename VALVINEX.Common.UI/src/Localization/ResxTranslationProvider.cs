using VALVINEX.Common.UI.Properties;

namespace VALVINEX.Common.UI.Localization
{
    public static class ResxTranslationProvider
    {
        /// <summary>
        /// Reads the string from Properties/Resources.resx in the current UI culture.
        /// </summary>
        public static string TranslateFromResource(string key)
        {
            return Resources.ResourceManager.GetString(key, Resources.Culture);
        }
    }
}
