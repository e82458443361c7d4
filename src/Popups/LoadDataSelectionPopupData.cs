/*
 * Holds what a local-or-remote data selection popup needs: both data sets and the callback that
 * gets the player's pick.
 */
using System;
using System.Collections.Generic;
using FluxCore.DataGenerator;

public enum SelectionPopUpTypes
{
    SWITCH,
    MERGE,
    CONNECT
}

/// <summary>Input for LoadDataSelectionPopup: both data sets, and the choice (true = the device data).</summary>
public class LoadDataSelectionPopupData : PopupData
{
    /// <summary>
    /// Both dictionaries are stored by reference as given, and nothing here checks them for null.
    /// </summary>
    public Dictionary<string, SerializableData> dataLocal;
    public Dictionary<string, SerializableData> dataRemote;
    public Action<bool> chooseFunction;

    public LoadDataSelectionPopupData(string name, Dictionary<string, SerializableData> dataLocal, Dictionary<string, SerializableData> dataRemote, Action<bool> chooseFunction)
        : base(name)
    {
        this.dataLocal = dataLocal;
        this.dataRemote = dataRemote;
        this.chooseFunction = chooseFunction;
    }
}
