using System.Linq;
using FluxCore;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Finds the scene's shared objects: the HUD, objects by name and the main camera.</summary>
public class SceneResourceHolder : SingletonComponent<SceneResourceHolder>
{
    private Hud _hud;

    public Hud Hud
    {
        get
        {
            if (_hud == null) _hud = FindObjectsOfType<Hud>(true).FirstOrDefault();
            return _hud;
        }
    }

    /// <summary>The first object with that name in the scene, inactive ones included.</summary>
    public GameObject GetGameObjectOnScene(string objectName)
    {
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            var found = Find(root.transform, objectName);
            if (found != null) return found.gameObject;
        }
        return null;
    }

    public Camera GetMainCamera()
    {
        return Camera.main != null ? Camera.main : FindObjectOfType<Camera>();
    }

    private static Transform Find(Transform t, string objectName)
    {
        if (t.name == objectName) return t;
        foreach (Transform child in t)
        {
            var found = Find(child, objectName);
            if (found != null) return found;
        }
        return null;
    }
}
