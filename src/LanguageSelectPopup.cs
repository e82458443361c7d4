/*
 * Settings popup that lists every language the localization manager offers, with one
 * LanguageButton each, plus a close button that hides the popup.
 */
using com.calnero.localization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using FluxCore;

public class LanguageSelectPopup : BasePopup
{

    [Inject]
    private PopupManager popupManager;

    [SerializeField]
    private Button CloseButton;

    [SerializeField]
    private GameObject LanguagesList;

    void Start()
    {
        CloseButton.onClick.AddListener(Close);
        // Buttons are created once, in Start, and each one subscribes itself to language changes.
        foreach (Language l in SingletonComponent<LocalizationManager>.Instance.GetLanguages())
        {
            LanguageButton.Create(l, LanguagesList);
        }
    }

    private void Close()
    {
        PopupManager.Hide<LanguageSelectPopup>();
    }
}
