using System;
using System.IO;
using System.Linq;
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

	public static GameObject Find(string path)
	{
		string[] parts = path.Split('/', 2);
		var root = SceneManager.GetActiveScene().GetRootGameObjects().First(g => g.name == parts[0]);
		return parts.Length == 1 ? root : root.transform.Find(parts[1])?.gameObject;
	}
}
