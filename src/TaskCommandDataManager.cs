/*
 * Holds the editor's task command groups in memory, loading them from a JSON resource and saving
 * them back through JsonSupport. Groups are keyed by name: add-or-update replaces the first group
 * with the same name in place, delete removes it, and lookups return the first match. Init must
 * run before any other member, because dataCollection stays null until a load.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TaskCommandDataManager
{
    public TaskCommandGroupDataCollection dataCollection;
    private string path = "TaskCommandGroupInfo";

    public void Init()
    {
        LoadCommandGroupDataCollection();
    }

    public void ForceUpdateDataCollection(List<TaskCommandGroupData> taskCommandGroupList)
    {
        // The old list is emptied before the swap, so anyone still holding it sees it cleared. The
        // caller's list is then held directly, so later edits to it change the collection.
        dataCollection.taskCommandGroupList.Clear();
        dataCollection.taskCommandGroupList = taskCommandGroupList;
    }

    public void AddUpdateTaskCommandGroup(TaskCommandGroupData data)
    {
        TaskCommandGroupData taskCommandGroup = dataCollection.taskCommandGroupList.FirstOrDefault(cs => cs.name == data.name);
        if (taskCommandGroup != null)
        {
            // Replacing at the same index keeps the group's position in the list.
            int index = dataCollection.taskCommandGroupList.IndexOf(taskCommandGroup);
            dataCollection.taskCommandGroupList[index] = data;
        }
        else
        {
            dataCollection.taskCommandGroupList.Add(data);
        }
    }

    public void DeleteTaskCommandGroup(TaskCommandGroupData commandGroupData)
    {
        TaskCommandGroupData taskCommandGroup = dataCollection.taskCommandGroupList.FirstOrDefault(cs => cs.name == commandGroupData.name);
        if (taskCommandGroup != null)
        {
            dataCollection.taskCommandGroupList.Remove(taskCommandGroup);
        }
    }

    public TaskCommandGroupData GetTaskCommandGroupDataByName(string name)
    {
        return dataCollection.taskCommandGroupList.FirstOrDefault(cs => cs.name == name);
    }

    public bool HasTaskCommandGroup(string name)
    {
        var taskCommandGroup = dataCollection.taskCommandGroupList.FirstOrDefault(cs => cs.name == name);
        if (taskCommandGroup != null)
        {
            return true;
        }
        return false;
    }

    private void LoadCommandGroupDataCollection()
    {
        // The resource path becomes "AssetLoader/Collections/TaskCommandGroupInfo".
        dataCollection = JsonSupport.LoadFromResources<TaskCommandGroupDataCollection>("AssetLoader/Collections/" + path);
    }

    public void RefreshTaskCommandDataFromAssets()
    {
        dataCollection = JsonSupport.LoadFromResources<TaskCommandGroupDataCollection>("AssetLoader/Collections/" + path);
    }

    public void Save()
    {
        // Saves under the bare path, without the prefix used when loading. Where the file lands is
        // decided by JsonSupport.
        JsonSupport.Save<TaskCommandGroupDataCollection>(path, dataCollection);
    }
}

public class TaskCommandGroupData
{
    public string name;
    public List<TaskCommandData> commandDataList = new List<TaskCommandData>();

    /// <summary>
    /// Declared without override, so it hides object.ToString and is used only when called through
    /// this type.
    /// </summary>
    public String ToString()
    {
        return "Task Group name: " + name;
    }
}

public class TaskCommandData
{
    public int id;
    public Type commandType;

    public Dictionary<string, string> paramDict;

    public string GetParam(String key)
    {
        if (paramDict == null)
        {
            return null;
        }
        // A missing key throws KeyNotFoundException, unlike the null returned when there are no
        // parameters at all.
        return paramDict[key];
    }

    public bool HasParam(string key)
    {
        if (paramDict == null)
        {
            return false;
        }
        return paramDict.ContainsKey(key);
    }

    public string AddParam(String key, String value)
    {
        if (paramDict == null)
        {
            paramDict = new Dictionary<string, string>();
        }
        // Overwrites an existing key and returns the value that was stored.
        return paramDict[key] = value;
    }

    public String ToString()
    {
        // Throws if commandType is null. This ToString also hides object.ToString instead of
        // overriding it.
        String retStr = commandType.ToString() + " : ";
        if (paramDict == null)
        {
            return retStr;
        }
        foreach (var item in paramDict)
        {
            retStr += " k:" + item.Key + " v:" + item.Value;
        }
        return retStr;
    }
}

public class TaskCommandGroupDataCollection
{
    public List<TaskCommandGroupData> taskCommandGroupList = new List<TaskCommandGroupData>();
}
