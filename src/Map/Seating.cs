/*
 * Tracks open seating areas, hands out their chairs, and places customers on them. SeatingManager
 * keeps registered areas and a set of taken chair locators. TakeFreeSeat walks areas, tables,
 * chair groups and locators in order and claims the first one not yet taken. CustomerManager then
 * creates a numbered customer at that seat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

/// <summary>Keeps the seating areas that are open and hands out free chairs (locators of their chair groups).</summary>
public class SeatingManager
{
    static SeatingManager _instance;
    /// <summary>
    /// Created lazily on first use. The constructor also sets _instance, so the last SeatingManager
    /// constructed is the one Instance returns.
    /// </summary>
    public static SeatingManager Instance { get { return _instance ?? (_instance = new SeatingManager()); } }

    readonly Dictionary<int, Area> _areas = new Dictionary<int, Area>();
    readonly HashSet<MapLocator> _taken = new HashSet<MapLocator>();

    public SeatingManager()
    {
        _instance = this;
    }

    public IEnumerable<int> AreaIds { get { return _areas.Keys; } }

    public void AddArea(int areaId, Area area)
    {
        // Registering the same id again replaces the earlier area.
        _areas[areaId] = area;
    }

    /// <summary>Takes the first free chair locator of the registered areas; null when all are taken.</summary>
    public MapLocator TakeFreeSeat()
    {
        foreach (var area in _areas.Values)
        {
            if (area == null || area.Tables == null) continue;
            foreach (var table in area.Tables)
            {
                if (table == null || table.ChairGroup == null || table.ChairGroup.LocatorGroups == null) continue;
                foreach (var group in table.ChairGroup.LocatorGroups)
                    foreach (var locator in group.LocatorList)
                        if (locator != null && _taken.Add(locator)) return locator;
            }
        }
        return null;
    }
}

public class Table : MonoBehaviour
{
    public ChairGroup ChairGroup;
}

[Serializable]
public class TableData
{
    public string TableTemplateName;
    public string ChairTemplateName;
}

[Serializable]
public class AreaSeats
{
    public int AreaId;
    public List<TableData> Tables = new List<TableData>();
}

/// <summary>The tables and chairs of each seating area (AssetLoader/Collections/SeatItems).</summary>
public class SeatItemsCollection : ScriptableObject
{
    public List<AreaSeats> Areas = new List<AreaSeats>();

    public List<TableData> GetTableDataOf(int areaId)
    {
        var seats = Areas.Find(a => a.AreaId == areaId);
        // An unknown area id gets a new empty list, which is not stored in Areas.
        return seats != null ? seats.Tables : new List<TableData>();
    }
}

/// <summary>Seats customers: a customer character placed at a chair locator.</summary>
public class CustomerManager : MonoBehaviour
{
    [Inject] CharacterManager characterManager;

    int _count;

    public CharacterControl SpawnCustomer(MapLocator seat)
    {
        // The pre-increment names customers Customer1, Customer2 and so on, counted per
        // CustomerManager.
        var customer = characterManager.CreateOrGetCharacter("Customer" + (++_count), "Customer");
        customer.transform.position = seat.transform.position;
        Debug.Log(customer.name + " sits at " + seat.name);
        return customer;
    }
}

public class CustomerGroupManager : FluxCore.SingletonComponent<CustomerGroupManager> { }
public class AtlasManager : MonoBehaviour { }
public class SkinSelectionUIHelper : MonoBehaviour { }
public class UITweenHelper : MonoBehaviour { }
