/*
 * Task command that changes a map item's look. ProcessCommandData turns the command's string
 * parameters into a typed Data. Execute maps the item id to item data and then to its map object,
 * hands the command to that object's visual controller and returns the controller's promise.
 */
using System;
using System.Collections.Generic;
using com.calnero.puzzlecafe;
using RSG;
using Zenject;

/// <summary>
/// Task command that sets a map item's look. Params: commandType (VisualCommandTypes name, default SetVisualState),
/// visualState (MapItemVisualStates name), areaId, itemId, and the controller's own ("index").
/// </summary>
public class SetItemVisualState : TaskCommand
{
    public class Data
    {
        public VisualCommandTypes commandType;
        public MapItemVisualStates visualState;
        public string areaId;
        public string itemId;
        public Dictionary<string, string> parameters;
    }

    [Inject] ItemDataManager itemDataManager;
    [Inject] AreaLoader areaLoader;

    public Data data;

    public SetItemVisualState SetData(Data data)
    {
        this.data = data;
        return this;
    }

    public static bool IsRepairCommand(VisualCommandTypes type) { return type == VisualCommandTypes.SetRepairIndex; }
    public static bool IsSkinCommand(VisualCommandTypes type) { return type == VisualCommandTypes.SetSkin; }
    public static bool IsBaseCommand(VisualCommandTypes type) { return type == VisualCommandTypes.SetVisualState; }

    public override void ProcessCommandData()
    {
        // The parameters are copied, so parsing never alters commandData.paramDict. A null
        // dictionary becomes an empty one.
        var d = new Data { parameters = new Dictionary<string, string>(commandData.paramDict ?? new Dictionary<string, string>()) };
        string value;
        // Enum.Parse needs an exact member name such as "SetSkin". Without a commandType entry,
        // the command defaults to SetVisualState.
        if (d.parameters.TryGetValue("commandType", out value)) d.commandType = (VisualCommandTypes)Enum.Parse(typeof(VisualCommandTypes), value);
        else d.commandType = VisualCommandTypes.SetVisualState;
        // Without a visualState entry, visualState keeps its default, None.
        if (d.parameters.TryGetValue("visualState", out value)) d.visualState = (MapItemVisualStates)Enum.Parse(typeof(MapItemVisualStates), value);
        // TryGetValue sets the field to null when the key is absent.
        d.parameters.TryGetValue("areaId", out d.areaId);
        d.parameters.TryGetValue("itemId", out d.itemId);
        data = d;
    }

    public override IPromise Execute()
    {
        // Data is parsed here when SetData was never called.
        if (data == null) ProcessCommandData();
        ItemData item = itemDataManager.GetItemById(int.Parse(data.itemId));
        MapItemBase mapItem = item == null ? null : areaLoader.GetItem(item);
        // An item that is unknown or not on the map only logs a warning and returns a resolved
        // promise.
        if (mapItem == null)
        {
            UnityEngine.Debug.LogWarning("SetItemVisualState: item " + data.itemId + " is not on the map");
            return Promise.Resolved();
        }
        return mapItem.VisualController.ExecuteVisualCommand(this, data.parameters);
    }
}
