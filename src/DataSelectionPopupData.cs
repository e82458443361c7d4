/*
 * Carries what DataSelectionPopup needs: the vendor, the local and remote save dictionaries keyed
 * by section name, the selection type and two callbacks. chooseFunction gets true for the device
 * data and false for the remote data, and cancelFunction runs when the popup is closed. The
 * remaining arguments pass straight to PopupData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FluxCore;
using FluxCore.DataGenerator;

public class DataSelectionPopupData : PopupData
{
    public VendorType vendorType;

    public Dictionary<string, SerializableData> dataLocal;

    public Dictionary<string, SerializableData> dataRemote;

    public SelectionPopUpTypes type;

    public Action<bool> chooseFunction;

    public Action cancelFunction;

    public DataSelectionPopupData(string name, VendorType vendorType, Dictionary<string, SerializableData> dataLocal, Dictionary<string, SerializableData> dataRemote, SelectionPopUpTypes type, Action<bool> chooseFunction, Action cancelFunction, Action callback = null, Transform parent = null, List<object> quickParameters = null)
        : base(name, callback, parent, quickParameters)
    {
        this.vendorType = vendorType;
        this.dataLocal = dataLocal;
        this.dataRemote = dataRemote;
        this.type = type;
        this.chooseFunction = chooseFunction;
        this.cancelFunction = cancelFunction;
    }
}
