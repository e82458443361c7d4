/*
 * Cutscene steps that change the map. Each reads its string parameters in ProcessCommandData, does
 * its work in Start and calls Complete to let the cutscene go on. ItemVisualSet waits for a task
 * command group, PlayCustomMapAnimation waits Duration seconds, and SpawnCustomer completes at
 * once. The skin selection commands apply each item's selected skin between the enter and exit
 * calls of the selection signal, with subclasses only supplying the item ids.
 */
using System.Collections.Generic;
using System.Globalization;
using com.calnero.puzzlecafe;
using FluxCore;
using UnityEngine;
using Zenject;

/// <summary>Runs a task command group of item visuals (SetItemVisualState) and completes when all are done.</summary>
public class ItemVisualSet : CutsceneCommand
{
    public enum Params { TaskGroupId }

    [Inject] TaskCommandController taskCommandController;

    public string visualTaskGroupName = string.Empty;

    public override void Start()
    {
        base.Start();
        // Complete is chained to the group's promise, so the cutscene waits until every visual
        // command of the group has resolved.
        TaskCommandController.ExecuteCommandGroup(GetCommandList(visualTaskGroupName)).Then(() => Complete());
    }

    public override void ProcessCommandData()
    {
        if (commandData == null) return;
        // GetParam gives null when TaskGroupId is missing.
        visualTaskGroupName = commandData.GetParam(Params.TaskGroupId.ToString());
    }

    public List<TaskCommand> GetCommandList(string taskGroupName)
    {
        return taskCommandController.GetTaskCommandListOfGroup(taskGroupName);
    }
}

/// <summary>Puts the named map animation (Resources/MapAnimations/&lt;PrefabName&gt;) on the map for Duration seconds.</summary>
public class PlayCustomMapAnimation : CutsceneCommand
{
    public enum Params { PrefabName, Duration }

    public string prefabName;
    public float duration;

    public override void Start()
    {
        base.Start();
        var prefab = Resources.Load<GameObject>("MapAnimations/" + prefabName);
        GameObject animation = prefab != null ? Object.Instantiate(prefab) : null;
        if (animation != null) animation.name = prefabName;
        else Debug.LogWarning("PlayCustomMapAnimation: no animation " + prefabName);
        After(duration, () =>
        {
            if (animation != null) Object.Destroy(animation);
            Complete();
        });
    }

    public override void ProcessCommandData()
    {
        if (commandData == null) return;
        prefabName = commandData.GetParam(Params.PrefabName.ToString());
        // Parsed with the invariant culture, so "1.5" is 1.5 seconds in any locale; a missing
        // Duration makes float.Parse throw, which Cutscene catches and uses to reject the
        // cutscene.
        duration = float.Parse(commandData.GetParam(Params.Duration.ToString()), CultureInfo.InvariantCulture);
    }
}

/// <summary>Seats a customer at a free chair of the open seating areas.</summary>
public class SpawnCustomer : CutsceneCommand
{
    [Inject] CustomerManager customerManager;

    public override void Start()
    {
        base.Start();
        var seat = SeatingManager.Instance.TakeFreeSeat();
        if (seat != null) customerManager.SpawnCustomer(seat);
        else Debug.LogWarning("SpawnCustomer: no free seat");
        // Completes whether or not a seat was found.
        Complete();
    }
}

/// <summary>Enters skin selection, applies the items' selected skins (skin 0 when none) as the map load does, and leaves it.</summary>
public abstract class SkinSelectionCommand : CutsceneCommand
{
    [Inject] protected SkinSelectionSignal skinSelectionSignal;
    [Inject] protected CutsceneManager cutsceneManager;
    [Inject] protected ItemDataManager itemDataManager;
    [Inject] protected AreaLoader areaLoader;

    public override void Start()
    {
        base.Start();
        // The whole apply loop runs synchronously between enter and exit, each told whether a
        // cutscene is running.
        skinSelectionSignal.EnterSelection(cutsceneManager.IsAnyCutsceneRunning());
        foreach (var id in GetItemIds()) ApplySelectedSkin(id);
        skinSelectionSignal.ExitSelection(cutsceneManager.IsAnyCutsceneRunning());
        Complete();
    }

    protected abstract List<int> GetItemIds();

    void ApplySelectedSkin(int id)
    {
        var skins = SingletonComponent<SkinInfoManager>.Instance;
        int index = skins.GetSelectedSkin(id);
        // A negative index means no skin is selected, so skin 0 is unlocked and selected first,
        // which keeps the saved selection in line with what is shown.
        if (index < 0)
        {
            index = 0;
            skins.UnlockSkin(id, index);
            skins.SetSkinSelected(id, index);
        }
        ItemData item = itemDataManager.GetItemById(id);
        var command = new SetItemVisualState().SetData(new SetItemVisualState.Data
        {
            commandType = VisualCommandTypes.SetSkin,
            areaId = item.areaId.ToString(),
            itemId = item.id.ToString(),
            parameters = new Dictionary<string, string> { { "index", index.ToString() } }
        });
        // The SetSkin command for the item's area and id carries the index as its "index"
        // parameter and is marked to execute instantly.
        command.executeInstantly = true;
        areaLoader.GetItem(item).VisualController.ExecuteVisualCommand(command, command.data.parameters);
    }
}

public class StartSkinSelection : SkinSelectionCommand
{
    public enum Params { ItemId }

    public string itemId;

    /// <summary>
    /// Exactly one item; a non-numeric ItemId throws from int.Parse.
    /// </summary>
    protected override List<int> GetItemIds() { return new List<int> { int.Parse(itemId) }; }

    public override void ProcessCommandData()
    {
        if (commandData == null) return;
        itemId = commandData.GetParam(Params.ItemId.ToString());
    }
}

/// <summary>Skin selection for every item of a skin set.</summary>
public class StartSkinSetSelection : SkinSelectionCommand
{
    public enum Params { SkinSetId }

    [Inject] SkinSetDataManager skinSetDataManager;

    public string skinSetId;

    protected override List<int> GetItemIds()
    {
        // Every item id of the set whose id is parsed from SkinSetId.
        return skinSetDataManager.skinSetCollection.GetSkinSet(int.Parse(skinSetId)).itemIdList;
    }

    public override void ProcessCommandData()
    {
        if (commandData == null) return;
        skinSetId = commandData.GetParam(Params.SkinSetId.ToString());
    }
}
