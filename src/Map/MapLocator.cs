using System.Collections.Generic;
using com.calnero.puzzlecafe;
using com.calnero.quest;
using UnityEngine;

/// <summary>A named point on the map that characters walk to or sit at.</summary>
public class MapLocator : MonoBehaviour
{
    /// <summary>Local position given by the prefab.</summary>
    public Vector3 Position;

    void Awake()
    {
        transform.localPosition = Position;
    }
}

public class MapLocatorGroupComponent : MonoBehaviour
{
    public List<MapLocator> LocatorList = new List<MapLocator>();

    /// <summary>The item visual whose locators these are.</summary>
    public IItemVisualBase ItemVisual { get; set; }
}

/// <summary>Instantiates each area's locators (prefab Resources/Locators/&lt;templateName&gt;) and finds them by area and name.</summary>
public class LocatorLoader
{
    readonly Dictionary<string, MapLocator> _locators = new Dictionary<string, MapLocator>();

    public void LoadLocators(AreaData area)
    {
        var prefab = Resources.Load<GameObject>("Locators/" + area.templateName);
        if (prefab == null) return;
        var go = Object.Instantiate(prefab);
        go.name = area.templateName + "Locators";
        foreach (var locator in go.GetComponentsInChildren<MapLocator>(true)) _locators[area.id + "/" + locator.name] = locator;
    }

    /// <summary>The loaded locator, else one of that name in the scene, else null.</summary>
    public MapLocator GetLocator(LocatorData data)
    {
        MapLocator locator;
        if (_locators.TryGetValue(data.areaId + "/" + data.name, out locator) && locator != null) return locator;
        foreach (var found in Object.FindObjectsOfType<MapLocator>()) if (found.name == data.name) return found;
        return null;
    }
}
