/*
 * Asks the player on load whether to keep the device save or the remote save, showing each side's
 * level and its inventory score under key "1". The toggles work as a pair and enable Choose once
 * one is on. Choose reports the choice through chooseFunction. Picking remote also turns off data
 * sending, deletes the stored "FluxAppUserID" key, and shows a confirmation whose OK quits the
 * app. Closing counts as choosing the local data.
 */
#region Using Statements

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using FluxCore;
using FluxCore.DataGenerator;
using Zenject;

#endregion

public class LoadDataSelectionPopup : BasePopup
{
	#region Private Fields

	[Inject]
	private PopupManager popupmanager;

	[SerializeField] Button ChooseButton;

    [SerializeField] Button CloseButton;

    [SerializeField] UnityEngine.UI.Text LocalLevel;

    [SerializeField] UnityEngine.UI.Text RemoteLevel;

    [SerializeField] UnityEngine.UI.Text LocalCoin;

    [SerializeField] UnityEngine.UI.Text RemoteCoin;

    [SerializeField] UnityEngine.UI.Toggle LocalToggle;

    [SerializeField] UnityEngine.UI.Toggle RemoteToggle;

    [SerializeField] com.calnero.localization.ui.LocalizedLabelUI title;

    [SerializeField] com.calnero.localization.ui.LocalizedLabelUI description;
    
    LoadDataSelectionPopupData Data;

    #endregion

    #region Private Methods

    void Start()
    {
        Data = base.Data as LoadDataSelectionPopupData;

        RemoteToggle.isOn = false;
        LocalToggle.isOn = false;

        ChooseButton.interactable = false;

        // Setting the other toggle off fires its listener only if it was on, and that listener
        // disables Choose. Enabling Choose afterwards keeps it usable.
        LocalToggle.onValueChanged.AddListener((bool state) => {
            if (state)
            {
                RemoteToggle.isOn = false;
                ChooseButton.interactable = true;
            }
            else
            {
                ChooseButton.interactable = false;
            }
        });

        RemoteToggle.onValueChanged.AddListener((bool state) => {
            if (state)
            {
                LocalToggle.isOn = false;
                ChooseButton.interactable = true;
            }
            else
            {
                ChooseButton.interactable = false;
            }
        });

        // chooseFunction and Close run before the remote-only steps. The remote branch reads
        // LocalToggle after the popup is hidden.
        ChooseButton.onClick.AddListener(() => {
            Data.chooseFunction(LocalToggle.isOn);
            Close();
            if(!LocalToggle.isOn)
            {
				// The confirmation's only action is Application.Quit, with no cancel action.
				SingletonComponent<DataManager>.Instance.enableSendData = false;
				PlayerPrefs.DeleteKey("FluxAppUserID");
                popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData("ConfirmationPopup", "ui.popup.confirmation.vendor.connection.restart.title", "ui.popup.confirmation.vendor.connection.restart.definition", null , () => {
                        Application.Quit();
                    }, "ui.popup.confirmation.vendor.connection.button.ok", null, "", false));
            }
            
        });

        // Closing is treated the same as choosing the device data.
        CloseButton.onClick.AddListener(() => {
            Data.chooseFunction(true);
            Close();            
        });

        // Fixed keys with no parameters, unlike DataSelectionPopup.
        title.SetLocalizationTextKey("ui.popup.dataselection.load.title");
        description.SetLocalizationTextKey("ui.popup.dataselection.load.description");

        // Needs the same "Common" and "Inventory" entries and the same Score key "1" as
        // DataSelectionPopup, or the lookup or the cast throws.
        LocalLevel.text = ((FluxCommonData)Data.dataLocal["Common"]).Level.ToString();
        LocalCoin.text = ((FluxInventoryData)Data.dataLocal["Inventory"]).Score["1"].ToString();

        RemoteLevel.text = ((FluxCommonData)Data.dataRemote["Common"]).Level.ToString();
        RemoteCoin.text = ((FluxInventoryData)Data.dataRemote["Inventory"]).Score["1"].ToString();
    }

    void Close()
    {
        this.PopupManager.Hide<LoadDataSelectionPopup>();
    }
    #endregion
}
