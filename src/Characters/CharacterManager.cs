/*
 * Creates each named character once and controls whether characters are shown.
 * CreateOrGetCharacter instantiates prefabs through the container under one shared "Characters"
 * root object and caches them by name. HideCharacters and ShowCharacters work with a set of keys:
 * characters come back only after every key that hid them is removed, and characters created while
 * any key is held start inactive. IsometricCameraController keeps the camera's x and y on a
 * followed object and leaves its z as it is.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

/// <summary>Creates characters from Resources/Characters/&lt;template&gt; (falls back to Characters/Default) and hides them on request.</summary>
public class CharacterManager
{
    [Inject] DiContainer container;

    readonly Dictionary<string, CharacterControl> _characters = new Dictionary<string, CharacterControl>();
    /// <summary>
    /// A set, so hiding twice with one key needs only one ShowCharacters with that key.
    /// </summary>
    readonly HashSet<string> _hideKeys = new HashSet<string>();
    GameObject _root;

    public CharacterControl CreateOrGetCharacter(string characterName, string templateName = null)
    {
        CharacterControl character;
        // A cached character that has been destroyed compares equal to null in Unity and is
        // created again.
        if (_characters.TryGetValue(characterName, out character) && character != null) return character;
        // Example: ("Chef", "Waiter") loads Characters/Waiter, ("Chef") loads Characters/Chef, and
        // either one falls back to Characters/Default when that prefab is missing.
        var prefab = Resources.Load<GameObject>("Characters/" + (templateName ?? characterName)) ?? Resources.Load<GameObject>("Characters/Default");
        if (_root == null) _root = GameObject.Find("Characters") ?? new GameObject("Characters");
        var go = container.InstantiatePrefab(prefab, _root.transform);
        go.name = characterName;
        go.SetActive(_hideKeys.Count == 0);
        character = go.GetComponent<CharacterControl>();
        _characters[characterName] = character;
        return character;
    }

    public void HideCharacters(string key)
    {
        _hideKeys.Add(key);
        SetVisible(false);
    }

    public void ShowCharacters(string key)
    {
        _hideKeys.Remove(key);
        // Other keys still held keep every character hidden.
        if (_hideKeys.Count == 0) SetVisible(true);
    }

    void SetVisible(bool visible)
    {
        foreach (var character in _characters.Values)
            if (character != null) character.gameObject.SetActive(visible);
    }
}

/// <summary>The main camera's controller; in follow mode it keeps the followed object in the middle of the view.</summary>
public class IsometricCameraController : MonoBehaviour
{
    Transform _follow;

    public Transform Following { get { return _follow; } }

    public void StartFollowMode(Transform target)
    {
        Debug.Log("Camera follows " + target.name);
        _follow = target;
    }

    public void StopFollowMode()
    {
        Debug.Log("Camera follow stopped");
        _follow = null;
    }

    void LateUpdate()
    {
        if (_follow == null) return;
        Vector3 p = _follow.position;
        // Runs in LateUpdate, after the target has moved in its Update, so the camera never lags a
        // frame behind.
        transform.position = new Vector3(p.x, p.y, transform.position.z);
    }
}
