/*
 * Registers an area with seating at startup once it is unlocked, and in the editor builds its
 * table and chair components from the seat item data. Awake asks ExtendedQuestManager whether
 * AreaId is among the completed areas, and only then hands this component to SeatingManager under
 * that id. AddSeatComponents pairs each Table with its ChairGroup and collects the chair locators.
 */
using System.Collections.Generic;
using UnityEngine;

public class Area : MonoBehaviour
{
    public int AreaId;

    public List<Table> Tables;

    bool _isUnlocked;
    void Awake()
    {
        // Locked areas never reach SeatingManager, because the check runs only once, in Awake.
        _isUnlocked = FluxCore.SingletonComponent<ExtendedQuestManager>.Instance.CompletedAreas.Contains(AreaId);
        if (_isUnlocked)
        {
            SeatingManager.Instance.AddArea(AreaId, this);
        }
    }
    #region Editor functionalities
    /// <summary>
    /// Replaces Tables with a new list. Each TableData names a table child and a chair child under
    /// "Items". Both objects get new components, which are linked to each other.
    /// </summary>
    [ContextMenu("AddSeatComponents")]
    public void AddSeatComponents()
    {
        SeatItemsCollection seatItemsCollection = Resources.Load<SeatItemsCollection>("AssetLoader/Collections/SeatItems");

        Tables = new List<Table>();

        foreach (TableData tableData in seatItemsCollection.GetTableDataOf(AreaId))
        {
            Transform tableTr = transform.Find("Items").Find(tableData.TableTemplateName);

            Table newTable = tableTr.gameObject.AddComponent<Table>();

            Transform chairTr = transform.Find("Items").Find(tableData.ChairTemplateName);

            ChairGroup newChair = chairTr.gameObject.AddComponent<ChairGroup>();

            Tables.Add(newTable);

            newTable.ChairGroup = newChair;
            newChair.Table = newTable;
            // The true argument also collects locator groups and locators on inactive children.
            var locs = newChair.GetComponentsInChildren<MapLocatorGroupComponent>(true);
            newChair.LocatorGroups = new List<MapLocatorGroupComponent>();
            foreach (var loc in locs)
            {
                newChair.LocatorGroups.Add(loc);
                loc.LocatorList = new List<MapLocator>(loc.GetComponentsInChildren<MapLocator>(true));
            }
        }
    }
    #endregion
}
