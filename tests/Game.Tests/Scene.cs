using System;
using System.IO;
using System.Linq;
using com.calnero.quests;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots a scene through the example's start on a clean engine with a fresh player folder.</summary>
public static class Scene
{
	public static SceneContext Context;

	public static DiContainer Boot(string scene = "main", string dataPath = null)
	{
		Engine.Reset();
		Application.persistentDataPath = dataPath ?? Directory.CreateTempSubdirectory("game").FullName;
		Context = Program.Boot(scene);
		return Context.Container;
	}

	/// <summary>Boots the main scene for a player whose saved quest progress is this JSON, in a new folder or the given one.</summary>
	public static DiContainer BootWithProgress(string json, string dataPath = null)
	{
		Engine.Reset();
		Application.persistentDataPath = dataPath ?? Directory.CreateTempSubdirectory("game").FullName;
		PlayerPrefs.SetString(QuestManager.ProgressKey, json);
		PlayerPrefs.Save();
		return Boot("main", Application.persistentDataPath);
	}

	/// <summary>Quest progress JSON from "quest:state:task states ..." (tasks 101, 102...).</summary>
	public static string Progress(string quests) => "[" + string.Join(",", quests.Split(' ').Select(q =>
	{
		var p = q.Split(':');
		var t = p[2].Split(',').Select((s, i) => $"{{\"Id\":{p[0]}0{i + 1},\"State\":\"{s}\"}}");
		return $"{{\"Id\":{p[0]},\"State\":\"{p[1]}\",\"Tasks\":[{string.Join(",", t)}]}}";
	})) + "]";

	public static GameObject Find(string path)
	{
		string[] parts = path.Split('/', 2);
		var root = SceneManager.GetActiveScene().GetRootGameObjects().First(g => g.name == parts[0]);
		return parts.Length == 1 ? root : root.transform.Find(parts[1])?.gameObject;
	}
}
