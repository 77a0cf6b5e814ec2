internal static partial class Strings
{
    /// <summary>
    /// Maps a language code to that language's table of strings by key.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<STRING, string>> _dict;

    public static string Get(STRING key)
    {
        string s;
        // Lookup order is the current language, then its parent language, then "en".
        if (_dict.ContainsKey(Garlanix.Params.GetLanguage()) && _dict[Garlanix.Params.GetLanguage()].TryGetValue(key, out s))
        {
            return s;
        }
        if (_dict.ContainsKey(Garlanix.Params.GetParentLanguage()) && _dict[Garlanix.Params.GetParentLanguage()].TryGetValue(key, out s))
        {
            return s;
        }
        // Unlike the checks above, this indexer throws if there is no "en" table.
        if (_dict["en"].TryGetValue(key, out s))
        {
            return s;
        }
        // Null means no table had the key.
        return null;
    }
}
