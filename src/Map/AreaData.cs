/*
 * Area and skin set records read from JSON collections in Resources, with lookups by id.
 */
using System.Collections.Generic;
using UnityEngine;

public class AreaData
{
    public int id;
    public string templateName;

    /// <summary>The area prefab, Resources/Areas/&lt;templateName&gt;.</summary>
    public GameObject GetTemplate()
    {
        // Resources.Load returns null when no prefab exists at Areas/<templateName>.
        return Resources.Load<GameObject>("Areas/" + templateName);
    }
}

public class AreaDataCollection
{
    public List<AreaData> areaList = new List<AreaData>();
}

public class AreaDataManager
{
    public AreaDataCollection areaDataCollection;

    public void Init()
    {
        // A collection that cannot be loaded becomes an empty one, so GetAreaById then returns
        // null. Init must run before any lookup, because areaDataCollection is null until then.
        areaDataCollection = JsonSupport.LoadFromResources<AreaDataCollection>("AssetLoader/Collections/Areas") ?? new AreaDataCollection();
    }

    public AreaData GetAreaById(int id)
    {
        return areaDataCollection.areaList.Find(a => a.id == id);
    }
}

public class SkinSetData
{
    public int id;
    public List<int> itemIdList = new List<int>();
}

public class SkinSetCollection
{
    public List<SkinSetData> skinSetList = new List<SkinSetData>();

    public SkinSetData GetSkinSet(int id)
    {
        // Returns the first skin set with this id, or null.
        return skinSetList.Find(s => s.id == id);
    }
}

/// <summary>Skin sets from AssetLoader/Collections/SkinSets, loaded when created.</summary>
public class SkinSetDataManager
{
    public SkinSetCollection skinSetCollection;

    public SkinSetDataManager()
    {
        // Loading happens in the constructor, so the collection is ready as soon as the manager
        // exists.
        skinSetCollection = JsonSupport.LoadFromResources<SkinSetCollection>("AssetLoader/Collections/SkinSets") ?? new SkinSetCollection();
    }
}
