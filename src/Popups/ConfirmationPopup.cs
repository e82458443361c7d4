/*
 * Fills a confirmation popup from its ConfirmationPopupData when it starts: localized title and
 * description, an OK button, and optional No and close buttons. Each button closes the popup.
 */
using com.calnero.localization.ui;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Title, text and one or two buttons; each button runs its action and closes the popup.</summary>
public class ConfirmationPopup : BasePopup
{
    [SerializeField] private LocalizedLabelUI TitleLabel;
    [SerializeField] private LocalizedLabelUI DescriptionLabel;
    [SerializeField] private Button OkButton;
    [SerializeField] private LocalizedLabelUI OkLabel;
    [SerializeField] private Button NoButton;
    [SerializeField] private LocalizedLabelUI NoLabel;
    [SerializeField] private Button CloseButton;

    private void Start()
    {
        // Data must be a ConfirmationPopupData, or this cast throws.
        var data = (ConfirmationPopupData)Data;
        SetKey(TitleLabel, data.TitleKey, data.Replacements);
        SetKey(DescriptionLabel, data.DescriptionKey, data.Replacements);
        OkLabel.SetLocalizationTextKey(data.OkKey);
        // The OK action runs before Close, and a null OK action still closes the popup.
        OkButton.onClick.AddListener(() => { data.OkAction?.Invoke(); Close(); });

        // The No button is shown only when there is a no action.
        NoButton.gameObject.SetActive(data.NoAction != null);
        if (data.NoAction != null)
        {
            NoLabel.SetLocalizationTextKey(data.NoKey);
            NoButton.onClick.AddListener(() => { data.NoAction(); Close(); });
        }

        // The close listener is added even when the button is hidden.
        CloseButton.gameObject.SetActive(data.IsCloseable);
        CloseButton.onClick.AddListener(Close);
    }

    private static void SetKey(LocalizedLabelUI label, string key, string[] replacements)
    {
        // Null replacements call the overload that takes only a key.
        if (replacements == null) label.SetLocalizationTextKey(key);
        else label.SetLocalizationTextKey(key, replacements);
    }
}
