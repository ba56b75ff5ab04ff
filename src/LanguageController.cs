/*
 * Texts by key in the system language, from Resources/language.txt: a line a key, as
 * key|English|Russian.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class LanguageController
{
    static Dictionary<string, string[]> texts;

    public static string GetString(string key)
    {
        if (texts == null)
        {
            texts = Resources.Load<TextAsset>("language").text.Split('\n')
                .Select(x => x.Trim().Split('|'))
                .Where(x => x.Length == 3)
                .ToDictionary(x => x[0]);
        }

        return texts[key][Application.systemLanguage == SystemLanguage.Russian ? 2 : 1];
    }
}
