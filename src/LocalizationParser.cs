/*
 * Turns a JSON-like table of records, each holding a key and one column per language, into one
 * JSON file per language, using plain string splitting. The language list comes from the first
 * record. Each record then becomes a LocalizedObject for each language.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class LocalizationParser
{
    private const string ResoursedPath = "Assets/[2]Content/Resources/Localization/";

    public void ImportLanguages(string input)
    {
        // Trailing brackets, braces and whitespace are removed, and records are split on "},", so
        // every part except the last still starts with its opening brace.
        string[] split = input.TrimEnd(']', '}', ' ', '\r', '\n', '\t').Split(new string[] {"},"}, StringSplitOptions.None);

        List<SystemLanguage> languages = getLanguagesList(split[0]);
        foreach (var lang in languages)
        {
            List<LocalizedObject> locObjects = new List<LocalizedObject>();
            foreach (var part in split)
            {
                // Example: {"Key":"Common.Buy", "English":"Buy" splits on quote-comma-space into
                // {"Key":"Common.Buy and "English":"Buy. Each of these then splits on
                // quote-colon-quote into a field name and a value.
                string[] keyValues = part.Split(new string[] {"\", "}, StringSplitOptions.None);
                LocalizedObject localizedObject = new LocalizedObject();
                locObjects.Add(localizedObject);
                foreach (var str in keyValues)
                {
                    string[] keyValuesDevided = str.Split(new string[] {"\":\""}, StringSplitOptions.None);
                    if (keyValuesDevided[0].Contains("Key"))
                    {
                        localizedObject.Key = keyValuesDevided[1].Replace("\"", string.Empty).Trim();
                    }

                    // A leading quote is required, so only a field named exactly after the
                    // language, such as "English, supplies the value.
                    if (keyValuesDevided[0].EndsWith("\"" + lang))
                    {
                        localizedObject.Value = keyValuesDevided[1].Replace("\"", string.Empty).Trim();
                    }
                }
            }

            LocalizationContainer locCont = new LocalizationContainer()
            {
                Objects = locObjects.ToArray()
            };

            string json = JsonUtility.ToJson(locCont);

            // Writes, for example, English.json under the resources path, replacing any existing
            // file.
            File.WriteAllText(ResoursedPath + lang + ".json", json);
        }
    }

    /// <summary>
    /// Splits on quotes and tries each token as a language name, ignoring case; tokens such as Key
    /// fail to parse and are skipped by the empty catch.
    /// </summary>
    private List<SystemLanguage> getLanguagesList(string input)
    {
        List<SystemLanguage> res = new List<SystemLanguage>();
        string[] langList = input.Split('"');
        foreach (var lang in langList)
        {
            try
            {
                SystemLanguage language =
                    (SystemLanguage) Enum.Parse(typeof(SystemLanguage), lang, true);
                res.Add(language);
            }
            catch
            {

            }
        }

        return res;
    }
}
