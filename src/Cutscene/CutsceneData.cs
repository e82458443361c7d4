/*
 * Data shapes of cutscenes: a collection holds named cutscenes, each with a list of command data
 * whose parameters are strings by key. CutsceneDataManager loads the collection once in its
 * constructor and finds cutscenes by name.
 */
using System;
using System.Collections.Generic;

public class CutsceneCommandData
{
    public int id;
    public Type commandType;
    public Dictionary<string, string> paramDict;

    /// <summary>Null when the parameter is not set.</summary>
    public string GetParam(string key)
    {
        string value;
        // Null both when there is no dictionary and when the key is missing.
        return paramDict != null && paramDict.TryGetValue(key, out value) ? value : null;
    }

    public string AddParam(string key, string value)
    {
        if (paramDict == null) paramDict = new Dictionary<string, string>();
        // Overwrites an existing key and returns the stored value.
        return paramDict[key] = value;
    }
}

public class CutsceneData
{
    public string name;
    public List<CutsceneCommandData> commandDataList = new List<CutsceneCommandData>();
}

public class CutsceneDataCollection
{
    public List<CutsceneData> cutsceneList = new List<CutsceneData>();
}

/// <summary>Holds the cutscenes of AssetLoader/Collections/Cutscenes; the user names the editor's shared storage folder.</summary>
public class CutsceneDataManager
{
    const string Path = "AssetLoader/Collections/Cutscenes";

    public CutsceneDataCollection cutsceneDataCollection;
    public string User { get; private set; }

    public CutsceneDataManager()
    {
        // An empty collection stands in when loading gives null, so lookups return null instead of
        // throwing.
        cutsceneDataCollection = JsonSupport.LoadFromResources<CutsceneDataCollection>(Path) ?? new CutsceneDataCollection();
    }

    public CutsceneData GetCutsceneDataByName(string name)
    {
        // The first cutscene with that name, or null.
        return cutsceneDataCollection.cutsceneList.Find(c => c.name == name);
    }

    public void SetUser(string user)
    {
        User = user;
    }
}
