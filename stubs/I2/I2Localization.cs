// Stand-in for I2 Localization (I2.Loc): terms come from src/Resources/I2Languages.txt (tab-separated:
// a Term column, then a column per language); the current language picks the column, English where it has none.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static string[] languages;
        static Dictionary<string, string[]> terms;

        static LocalizationManager() { EngineLoop.Resetting += () => CurrentLanguage = "English"; }

        public static string CurrentLanguage { get; set; } = "English";

        internal static string Translate(string term)
        {
            if (terms == null) Load();
            if (!terms.TryGetValue(term, out var row)) return null;
            int column = Array.IndexOf(languages, CurrentLanguage);
            return column > 0 && column < row.Length && row[column] != "" ? row[column] : row[1];
        }

        static void Load()
        {
            var lines = File.ReadAllLines(Path.Combine(Resources.Folder, "I2Languages.txt"));
            languages = lines[0].Split('\t');
            terms = new Dictionary<string, string[]>();
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i] == "") continue;
                var row = lines[i].Split('\t');
                terms[row[0]] = row;
            }
        }
    }

    public static class ScriptLocalization
    {
        public static string Get(string Term) => LocalizationManager.Translate(Term);
    }
}
