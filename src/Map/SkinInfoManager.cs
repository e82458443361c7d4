/*
 * Keeps each item's unlocked skin indexes and selected skin in the player's saved data. An item's
 * entry is created on its first write, and the data is saved after each change.
 */
using System.Collections.Generic;
using FluxCore;
using FluxCore.DataGenerator;

/// <summary>The player's skins per item (unlocked indexes and the selected one), kept in the player's data "SkinInfo".</summary>
public class SkinInfoManager : SingletonComponent<SkinInfoManager>
{
    /// <summary>
    /// Read from DataManager on every access rather than cached here.
    /// </summary>
    SkinInfoData Data { get { return SingletonComponent<DataManager>.Instance.GetFluxData<SkinInfoData>("SkinInfo"); } }

    ItemSkinInfo Get(int itemId, bool create)
    {
        var info = Data.Items.Find(i => i.ItemId == itemId);
        // Only writers pass create; reads never add entries.
        if (info == null && create) Data.Items.Add(info = new ItemSkinInfo { ItemId = itemId });
        return info;
    }

    /// <summary>-1 when the item has no selected skin.</summary>
    public int GetSelectedSkin(int itemId)
    {
        var info = Get(itemId, false);
        return info != null ? info.Selected : -1;
    }

    public void UnlockSkin(int itemId, int index)
    {
        var info = Get(itemId, true);
        // Unlocking an index already held adds nothing, but the data is still saved.
        if (!info.Unlocked.Contains(index)) info.Unlocked.Add(index);
        SingletonComponent<DataManager>.Instance.Save();
    }

    public void SetSkinSelected(int itemId, int index)
    {
        Get(itemId, true).Selected = index;
        SingletonComponent<DataManager>.Instance.Save();
    }

    public List<int> GetSkinUnlockedItemList()
    {
        // Lists only items with at least one unlocked index; an item with only a selection is left
        // out.
        return Data.Items.FindAll(i => i.Unlocked.Count > 0).ConvertAll(i => i.ItemId);
    }
}

public class SkinInfoData : SerializableData
{
    public List<ItemSkinInfo> Items = new List<ItemSkinInfo>();
}

public class ItemSkinInfo
{
    public int ItemId;
    /// <summary>
    /// -1 means no skin selected.
    /// </summary>
    public int Selected = -1;
    public List<int> Unlocked = new List<int>();
}
