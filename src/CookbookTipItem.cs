/*
 * Puts one localized text on its label, taking the localization key from the caller.
 */
using com.calnero.localization.ui;

using UnityEngine;
using UnityEngine.UI;

public class CookbookTipItem : MonoBehaviour
{
    [SerializeField]
    private LocalizedLabelUI Label;

    public void SetKey(string text)
    {
        Label.SetLocalizationTextKey(text);
    }
}
