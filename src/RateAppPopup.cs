/*
 * Rating prompt driven by RateAppPopupData. Start picks the like or rate texts from the data's
 * Type and hooks the data's yes and no actions to the buttons. Without data it logs an error and
 * hides itself.
 */
using FluxCore;
using UnityEngine;
using UnityEngine.UI;

public class RateAppPopup : BasePopup
{

    [SerializeField]
    protected Button YesButton;

    [SerializeField]
    protected Button NoButton;

    [SerializeField]
    protected com.calnero.localization.ui.LocalizedLabelUI YesButtonLabel;

    [SerializeField]
    protected com.calnero.localization.ui.LocalizedLabelUI NoButtonLabel;

    [SerializeField]
    protected com.calnero.localization.ui.LocalizedLabelUI SpeechLabel;

    protected void Start()
    {
        RateAppPopupData data = Data as RateAppPopupData;
        if (data == null)
        {
            LogManager.sendLogErrorEvent("RateAppPopupData is null");
            SelfClose();
            return;
        }

        // Like and Rate are the only two types, so one of these branches sets the labels.
        if (data.Type == RateAppPopupData.ContentType.Like)
        {
            YesButtonLabel.SetLocalizationTextKey("ui.popup.rateapp.like.button.yes");
            NoButtonLabel.SetLocalizationTextKey("ui.popup.rateapp.like.button.no");
            SpeechLabel.SetLocalizationTextKey("ui.popup.rateapp.like.text");
        }
        else if (data.Type == RateAppPopupData.ContentType.Rate)
        {
            YesButtonLabel.SetLocalizationTextKey("ui.popup.rateapp.rate.button.yes");
            NoButtonLabel.SetLocalizationTextKey("ui.popup.rateapp.rate.button.no");
            SpeechLabel.SetLocalizationTextKey("ui.popup.rateapp.rate.text");
        }

        // Each button runs the caller's action first and then hides the popup, because listeners
        // run in the order they were added.
        YesButton.onClick.AddListener(data.YesAction);
        YesButton.onClick.AddListener(SelfClose);

        NoButton.onClick.AddListener(data.NoAction);
        NoButton.onClick.AddListener(SelfClose);
    }

    private void SelfClose()
    {
        PopupManager.Hide<RateAppPopup>();
    }

}
