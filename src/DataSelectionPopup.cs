/*
 * Asks the player to pick the device save or the remote save when a vendor account is switched,
 * merged or connected. Each side shows its level and its inventory score under key "1". The two
 * toggles work as a pair and enable Choose only while one of them is on. Choose opens a
 * ConfirmationPopup for the chosen type and side, and only confirming passes the choice to
 * chooseFunction and closes this popup. Close calls cancelFunction instead.
 */
#region Using Statements

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using FluxCore;
using FluxCore.DataGenerator;
using System;
using Zenject;

#endregion

public class DataSelectionPopup : BasePopup
{
	#region Private Fields

	[Inject]
	private PopupManager popupmanager;

	[SerializeField] Button ChooseButton;

    [SerializeField] Button CloseButton;

    [SerializeField] UnityEngine.UI.Text LocalLevel;

    [SerializeField] UnityEngine.UI.Text LocalCoin;

    [SerializeField] UnityEngine.UI.Text RemoteLevel;

    [SerializeField] UnityEngine.UI.Text RemoteCoin;

    [SerializeField] UnityEngine.UI.Toggle LocalToggle;

    [SerializeField] UnityEngine.UI.Toggle RemoteToggle;

    [SerializeField] com.calnero.localization.ui.LocalizedLabelUI title;

    [SerializeField] com.calnero.localization.ui.LocalizedLabelUI description;

    /// <summary>
    /// Hides base.Data. Start fills it with a cast, which gives null if the popup was shown with
    /// another data type.
    /// </summary>
    DataSelectionPopupData Data = null;

    #endregion

    #region Private Methods

    void Start()
    {
        Data = base.Data as DataSelectionPopupData;

        // Both toggles start off and Choose starts disabled, so nothing can be chosen until a side
        // is picked.
        RemoteToggle.isOn = false;
        LocalToggle.isOn = false;

        ChooseButton.interactable = false;

        // Setting the other toggle off fires its listener only if it was on. That listener
        // disables Choose, so the next line must run after it. Example: Remote on, then Local
        // clicked gives Remote false, Choose disabled, then Choose enabled.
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

        // Mirror of the local listener, with the same order needed for Choose to end up enabled.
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

        // Confirming calls chooseFunction(true) for the device side and chooseFunction(false) for
        // the remote side, then closes this popup. For any type other than the three handled, the
        // click does nothing.
        ChooseButton.onClick.AddListener(() => {
            if (Data.type == SelectionPopUpTypes.SWITCH)
            {
                if (LocalToggle.isOn)
                {
                    // Unlike the other confirmations, this one passes null and an empty label in
                    // place of the empty action and the "no" button key.
                    popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData("ConfirmationPopup", "ui.popup.confirmation.vendor.connection.switch.choose.device.title", "ui.popup.confirmation.vendor.connection.switch.choose.device.definition", new string[] { "VendorType", "VendorType." + Data.vendorType.ToString() }, () => {
                        // Data.vendorType is passed as a VendorType localization parameter in every
                        // confirmation, the title and the description.
                        Data.chooseFunction(true);
                        Close();
                    }, "ui.popup.confirmation.vendor.connection.choose.button.ok", null, "", false));
                }
                else
                {
                    popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData("ConfirmationPopup", "ui.popup.confirmation.vendor.connection.switch.choose.remote.title", "ui.popup.confirmation.vendor.connection.switch.choose.remote.definition", new string[] { "VendorType", "VendorType." + Data.vendorType.ToString() }, () => {
                        Data.chooseFunction(false);
                        Close();
                    }, "ui.popup.confirmation.vendor.connection.choose.button.ok", () => { }, "ui.popup.confirmation.vendor.connection.choose.button.no", false));
                }
                
            }
            else if (Data.type == SelectionPopUpTypes.MERGE)
            {
                if (LocalToggle.isOn)
                {
                    popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData("ConfirmationPopup", "ui.popup.confirmation.vendor.connection.merge.choose.device.title", "ui.popup.confirmation.vendor.connection.merge.choose.device.definition", new string[] { "VendorType", "VendorType." + Data.vendorType.ToString() }, () => {
                        Data.chooseFunction(true);
                        Close();
                    }, "ui.popup.confirmation.vendor.connection.choose.button.ok", () => { }, "ui.popup.confirmation.vendor.connection.choose.button.no", false));
                }
                else
                {
                    popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData("ConfirmationPopup", "ui.popup.confirmation.vendor.connection.merge.choose.remote.title", "ui.popup.confirmation.vendor.connection.merge.choose.remote.definition", new string[] { "VendorType", "VendorType." + Data.vendorType.ToString() }, () => {
                        Data.chooseFunction(false);
                        Close();
                    }, "ui.popup.confirmation.vendor.connection.choose.button.ok", () => { }, "ui.popup.confirmation.vendor.connection.choose.button.no", false));
                }
                
            }
            else if(Data.type == SelectionPopUpTypes.CONNECT)
            {
                // CONNECT reuses the merge keys for the device side and the switch keys for the
                // remote side.
                if (LocalToggle.isOn)
                {
                    popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData("ConfirmationPopup", "ui.popup.confirmation.vendor.connection.merge.choose.device.title", "ui.popup.confirmation.vendor.connection.merge.choose.device.definition", new string[] { "VendorType", "VendorType." + Data.vendorType.ToString() }, () => {
                        Data.chooseFunction(true);
                        Close();
                    }, "ui.popup.confirmation.vendor.connection.choose.button.ok", () => { }, "ui.popup.confirmation.vendor.connection.choose.button.no", false));
                }
                else
                {
                    popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData("ConfirmationPopup", "ui.popup.confirmation.vendor.connection.switch.choose.remote.title", "ui.popup.confirmation.vendor.connection.switch.choose.remote.definition", new string[] { "VendorType", "VendorType." + Data.vendorType.ToString() }, () => {
                        Data.chooseFunction(false);
                        Close();
                    }, "ui.popup.confirmation.vendor.connection.choose.button.ok", () => { }, "ui.popup.confirmation.vendor.connection.choose.button.no", false));
                }
            }
            
        });

        // Cancelling skips chooseFunction entirely.
        CloseButton.onClick.AddListener(() => {
            Data.cancelFunction();
            Close();            
        });

        // Keys come from the lowercased type name. For example, SWITCH gives
        // "ui.popup.dataselection.switch.title".
        title.SetLocalizationTextKey("ui.popup.dataselection." + Data.type.ToString().ToLower() + ".title", new string[] { "VendorType", "VendorType." + Data.vendorType.ToString() });
        description.SetLocalizationTextKey("ui.popup.dataselection." + Data.type.ToString().ToLower() + ".description", new string[] { "VendorType", "VendorType." + Data.vendorType.ToString() });

        // Both dictionaries need a "Common" entry of type FluxCommonData and an "Inventory" entry
        // of type FluxInventoryData whose Score contains "1". Otherwise the lookup or the cast
        // throws.
        LocalLevel.text = ((FluxCommonData)Data.dataLocal["Common"]).Level.ToString();
        LocalCoin.text = ((FluxInventoryData)Data.dataLocal["Inventory"]).Score["1"].ToString();

        RemoteLevel.text = ((FluxCommonData)Data.dataRemote["Common"]).Level.ToString();
        RemoteCoin.text = ((FluxInventoryData)Data.dataRemote["Inventory"]).Score["1"].ToString();
    }

    /// <summary>
    /// Hides through the inherited PopupManager property; the injected popupmanager field is used
    /// only to show confirmations.
    /// </summary>
    void Close()
    {
        this.PopupManager.Hide<DataSelectionPopup>();
    }
    #endregion
}
