using System.Collections.Generic;
using UnityEngine;

/// <summary>Root of an area template; its items are the MapItemBase objects under it, keyed by object name.</summary>
public class MapAreaComponent : MonoBehaviour
{
    /// <summary>The area's "Items" child, which holds the item objects.</summary>
    public MapItemGroup Items;

    Dictionary<string, MapItemBase> _items;

    public Dictionary<string, MapItemBase> mapItemDict
    {
        get
        {
            if (_items == null)
            {
                _items = new Dictionary<string, MapItemBase>();
                foreach (var item in GetComponentsInChildren<MapItemBase>(true)) _items[item.gameObject.name] = item;
            }
            return _items;
        }
    }

    public List<MapItemBase> GetItemList()
    {
        return new List<MapItemBase>(mapItemDict.Values);
    }

    public MapItemBase GetItem(string templateName)
    {
        MapItemBase item;
        return mapItemDict.TryGetValue(templateName, out item) ? item : null;
    }
}

/// <summary>The object holding an area's items; the prefab builds them as its children.</summary>
public class MapItemGroup : MonoBehaviour
{
    public List<MapItemBase> Items = new List<MapItemBase>();
}
