/*
 * Builds the key-to-text table from the resource on the first lookup and answers every later
 * lookup from that cached dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// Looks up strings in Resources/strings_en, one "key=text" a line; a missing key comes back as
    /// itself.
    /// </summary>
    public static class LocalizationManager
    {
        private static Dictionary<string, string> strings;

        public static string GetLocalizedString(string key)
        {
            if (strings == null)
            {
                strings = new Dictionary<string, string>();
                foreach (string line in Resources.Load<TextAsset>("strings_en").text.Split('\n'))
                {
                    int eq = line.IndexOf('=');
                    // Skips lines with no '=' or with '=' first, so an empty key is never stored.
                    if (eq > 0)
                    {
                        // A later duplicate key overwrites an earlier one; Trim also drops a
                        // trailing carriage return, so "a = b\r" stores key "a" with text "b".
                        strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            }
            string text;
            return strings.TryGetValue(key, out text) ? text : key;
        }
    }
}
