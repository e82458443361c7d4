/*
 * Holds the per-item record and a manager that loads every record from a JSON resource and answers
 * lookups over that list. Init has to run before any lookup, since the collection stays unset
 * until then.
 */
using System;
using System.Collections.Generic;
using com.calnero.puzzlecafe;
using FluxCore.DataGenerator;
using UnityEngine;

[Serializable]
public class ItemData
{
    public int id; //Unique Id
    public int areaId; //Area Id It Belongs
    public int price;
    public string name;
    public string templateName;
    public bool skinnable;
}

public class ItemDataManager {

    public ItemDataCollection itemDataCollection;
    string path = "Items";

    public ItemDataManager() { }

    public void Init(){
        LoadItemDataCollection();
    }

    /// <summary>
    /// Find returns the first match, or null when no item has the id.
    /// </summary>
    public ItemData GetItemById(int id){
        return itemDataCollection.itemList.Find(i => i.id == id);
    }

    /// <summary>
    /// Both fields must match, so the same template name in two areas gives two distinct items.
    /// </summary>
    public ItemData GetItemByTemplateName(string templateName,int areaId)
    {
        return itemDataCollection.itemList.Find(i => i.templateName == templateName && i.areaId == areaId);
    }

    public List<ItemData> GetItemListByAreaId(int areaId)
    {
        return itemDataCollection.itemList.FindAll(i => i.areaId == areaId);
    }

    void LoadItemDataCollection(){
        itemDataCollection = JsonSupport
            .LoadFromResources<ItemDataCollection>("AssetLoader/Collections/" + path, null);
    }
}
