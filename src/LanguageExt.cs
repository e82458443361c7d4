/*
 * Maps a language code to flag sprites stored under Resources, in a big and a small size.
 */
using com.calnero.localization;
using UnityEngine;

public static class LanguageExt
{
    private const string baseName = "LanguageIcons/UI_settings_icon_";
    private const string BIG = "Big";
    private const string SMALL = "Small";

    public static Sprite GetSmallIcon(this Language lang)
    {
        // The path is prefix + image name + size; for example, "fr" gives
        // "LanguageIcons/UI_settings_icon_frenchSmall".
        string resourceName = baseName + FindImageName(lang.LanguageCode) +SMALL;
        return Resources.Load<Sprite>(resourceName);
    }

    public static Sprite GetBigIcon(this Language lang)
    {
        string resourceName = baseName + FindImageName(lang.LanguageCode) + BIG;
        return Resources.Load<Sprite>(resourceName);
    }

    private static string FindImageName(string code)
    {
        // Any code not listed here falls back to the English icon, the same as "en".
        switch (code)
        {
            case "es": return "spanish";
            case "fr": return "french";
            case "de": return "german";
            case "it": return "italian";
            case "pt": return "portuguese";
            case "sv": return "swedish";
            case "tr": return "turkish";
            case "en":
            default: return "english";
        }
    }
}
