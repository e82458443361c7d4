using System;
using System.IO;
using System.Linq;
using PuzzleCafe.Installer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots a scene on a clean engine with a fresh player folder, as the example does.</summary>
public static class Scene
{
	public static SceneContext Context;

	public static DiContainer Boot(string scene = "main", string dataPath = null)
	{
		Engine.Reset();
		Application.persistentDataPath = dataPath ?? Directory.CreateTempSubdirectory("game").FullName;
		var go = new GameObject("SceneContext");
		Context = go.AddComponent<SceneContext>();
		var bundles = go.AddComponent<AssetBundleInstaller>();
		bundles.BundleSettings = new Calnero.AssetBundles.ConditionalLoader.AssetBundleManagerSettings();
		Context.Installers.Add(bundles);
		if (scene == "editor")
		{
			Context.Installers.Add(go.AddComponent<EditorSceneManagersInstaller>());
			Context.Installers.Add(go.AddComponent<CutsceneEditorSceneInstaller>());
		}
		else
			Context.Installers.Add(go.AddComponent<MainSceneInstaller>());
		Context.Run();
		return Context.Container;
	}

	public static GameObject Find(string path)
	{
		string[] parts = path.Split('/', 2);
		var root = SceneManager.GetActiveScene().GetRootGameObjects().First(g => g.name == parts[0]);
		return parts.Length == 1 ? root : root.transform.Find(parts[1])?.gameObject;
	}
}
