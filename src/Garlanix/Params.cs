using System.Globalization;

namespace Garlanix
{
    public static class Params
    {
        /// <summary>
        /// The user's interface culture, such as "de-DE".
        /// </summary>
        public static string GetLanguage()
        {
            return CultureInfo.CurrentUICulture.Name;
        }

        /// <summary>
        /// The parent of the user's interface culture, such as "de".
        /// </summary>
        public static string GetParentLanguage()
        {
            return CultureInfo.CurrentUICulture.Parent.Name;
        }
    }
}
