/*
 * Looks up a string by table and key in Unity Localization's string database for the selected
 * locale and returns it synchronously.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public static class F2FLocalizedText
{
    public static string GetLocalizedText(string table, string key)
    {
        return LocalizationSettings.StringDatabase.GetLocalizedString(table, key);
    }
}
