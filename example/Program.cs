// The host's part: boots a scene on the stand-in engine and feeds typed input (see README).
using System;
using System.Linq;
using System.Reflection;
using System.Globalization;
using PuzzleCafe.Installer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public static class Program
{
	static SceneContext context;

	public static int Main(string[] args)
	{
		// With no argument the main scene boots; only "editor" picks the editor installers, and
		// any other name gets the main scene's.
		string scene = args.Length > 0 ? args[0] : "main";
		context = Boot(scene);
		// One 0.1 s tick before reading input, so the booted scene has run a frame before the
		// first command.
		Engine.Tick(0.1f);
		string line;
		// Input ends at end of stream, on "quit", or when the engine asks to quit; every path
		// reaches Engine.Quit.
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped and not echoed.
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (line == "quit") break;
			// A failing command only prints its message and the loop goes on; for a reflected call
			// the inner exception carries the real message.
			try { Run(line); }
			catch (Exception e) { Console.WriteLine("! " + (e.InnerException ?? e).Message); }
		}
		Engine.Quit();
		return 0;
	}

	/// <summary>Creates the scene context with the scene's installers and runs it, as a scene load does.</summary>
	public static SceneContext Boot(string scene)
	{
		var go = new GameObject("SceneContext");
		var ctx = go.AddComponent<SceneContext>();
		var bundles = go.AddComponent<AssetBundleInstaller>();
		bundles.BundleSettings = new Calnero.AssetBundles.ConditionalLoader.AssetBundleManagerSettings();
		ctx.Installers.Add(bundles);
		if (scene == "editor")
		{
			ctx.Installers.Add(go.AddComponent<EditorSceneManagersInstaller>());
			ctx.Installers.Add(go.AddComponent<CutsceneEditorSceneInstaller>());
		}
		else
			ctx.Installers.Add(go.AddComponent<MainSceneInstaller>());
		// Run only after every installer is added, so the container sees all their bindings.
		ctx.Run();
		return ctx;
	}

	static void Run(string line)
	{
		// Words split on spaces; a PATH or TEXT with spaces goes in double quotes.
		string[] p = System.Text.RegularExpressions.Regex.Matches(line, "\"([^\"]*)\"|(\\S+)")
			.Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
		// The line is non-empty after trimming, so p[0] exists; a missing argument throws and Main
		// prints it.
		switch (p[0])
		{
			// Invariant culture, so "0.5" parses the same in every locale.
			case "tick": Engine.Tick(float.Parse(p[1], CultureInfo.InvariantCulture)); break;
			case "click": Click(Find(p[1])); break;
			// The words after the path are joined with single spaces; quoted text keeps its own
			// spaces.
			case "type": Find(p[1]).GetComponent<InputField>().text = string.Join(" ", p.Skip(2)); break;
			case "toggle": var t = Find(p[1]).GetComponent<Toggle>(); t.isOn = !t.isOn; break;
			case "select": Find(p[1]).GetComponent<Dropdown>().value = int.Parse(p[2]); break;
			case "press":
				Input.mousePosition = new Vector3(float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture), 0);
				Input.SetMouseButton(0, true);
				break;
			case "release": Input.SetMouseButton(0, false); break;
			case "menu": Menu(Find(p[1]), string.Join(" ", p.Skip(2))); break;
			case "show":
				// When For gives null, a plain PopupData carries the words after the popup name as
				// its arguments.
				var data = SamplePopupData.For(p) ?? new PopupData(p[1], null, null, p.Skip(2).Cast<object>().ToList());
				SamplePopupData.Init(context.Container.Resolve<PopupManager>().Show(p[1], data), p);
				break;
			case "tree":
				if (p.Length > 1) Print(Find(p[1]).transform, 0);
				else foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects()) Print(root.transform, 0);
				break;
			default: Console.WriteLine("! unknown command " + p[0]); break;
		}
	}

	static GameObject Find(string path)
	{
		// Splits at the first slash only: "Canvas/Panel/Ok" gives root "Canvas" and child path
		// "Panel/Ok".
		string[] parts = path.Split('/', 2);
		var root = SceneManager.GetActiveScene().GetRootGameObjects().FirstOrDefault(g => g.name == parts[0]);
		Transform found = root == null ? null : parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
		if (found == null) throw new Exception("no object at " + path);
		return found.gameObject;
	}

	static void Click(GameObject go)
	{
		var button = go.GetComponent<Button>();
		// A non-interactable button only warns; its handlers still run.
		if (button != null && !button.interactable) Console.WriteLine("! " + go.name + " is not interactable");
		var handlers = go.GetComponents<MonoBehaviour>().OfType<IPointerClickHandler>().ToList();
		if (handlers.Count == 0) throw new Exception(go.name + " takes no click");
		// Every click handler on the object gets the event, not just the Button.
		foreach (var h in handlers) h.OnPointerClick(new PointerEventData(EventSystem.current));
	}

	static void Menu(GameObject go, string name)
	{
		foreach (var c in go.GetComponents<MonoBehaviour>())
			foreach (var m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (m.Name == name || m.GetCustomAttributes<ContextMenu>().Any(a => a.menuItem == name))
				{
					m.Invoke(c, null);
					return;
				}
		throw new Exception("no menu " + name + " on " + go.name);
	}

	/// <summary>
	/// Prints the hierarchy indented two spaces per level, with state markers after each name.
	/// </summary>
	static void Print(Transform t, int depth)
	{
		var go = t.gameObject;
		string info = go.activeSelf ? "" : " (inactive)";
		var text = go.GetComponent<Text>();
		if (text != null) info += " \"" + text.text + "\"";
		var input = go.GetComponent<InputField>();
		if (input != null) info += " [" + input.text + "]";
		var toggle = go.GetComponent<Toggle>();
		if (toggle != null) info += toggle.isOn ? " [x]" : " [ ]";
		var button = go.GetComponent<Button>();
		if (button != null && !button.interactable) info += " (not interactable)";
		var sprite = go.GetComponent<SpriteRenderer>();
		if (sprite != null) info += " color=" + sprite.color;
		Console.WriteLine(new string(' ', depth * 2) + go.name + info);
		for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1);
	}
}
