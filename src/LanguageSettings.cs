/*
 * Translations keyed by language name, each one a map from key to text.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LanguageSettings
{
    public Dictionary<string, Dictionary<string, string>> languages = new Dictionary<string, Dictionary<string, string>>();

    public void InitLanguage(string languageName, Dictionary<string, string> entries)
    {
        // The indexer replaces an existing language's entries, where Add would throw.
        languages[languageName] = entries;
    }
}
