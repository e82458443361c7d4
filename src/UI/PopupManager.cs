/*
 * Creates popups from Resources prefabs, injects them, hands each its data and this manager, and
 * tracks the open ones. Hide runs OnClose, destroys the popup, invokes its callback, and shows the
 * next queued popup if nothing is left open. Queue shows at once when no popup is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

/// <summary>Shows popups from their prefabs in Resources/Popups, hides them and queues one behind an open one.</summary>
public class PopupManager
{
    private const string PopupPath = "Popups/";

    [Inject] private DiContainer _container;

    private Transform _defaultCanvas;
    private readonly List<BasePopup> _open = new List<BasePopup>();
    private readonly Queue<PopupData> _queue = new Queue<PopupData>();

    public Transform DefaultCanvas
    {
        get
        {
            // The canvas is cached after the first lookup; a destroyed canvas compares equal to
            // null in Unity, which triggers a new lookup.
            if (_defaultCanvas == null)
            {
                var canvas = GameObject.Find("MainCanvas");
                _defaultCanvas = canvas == null ? null : canvas.transform;
            }
            return _defaultCanvas;
        }
    }

    public T Show<T>(PopupData data = null) where T : BasePopup
    {
        var go = Show(typeof(T).Name, data);
        return go == null ? null : go.GetComponent<T>();
    }

    /// <summary>Clones the prefab under an inactive holder so Data is set before the popup wakes, then moves it in place.</summary>
    public GameObject Show(string name, PopupData data = null)
    {
        var prefab = Resources.Load<GameObject>(PopupPath + name);
        if (prefab == null)
        {
            Debug.LogError("Popup prefab not found: " + PopupPath + name);
            return null;
        }
        data = data ?? new PopupData(name);

        var holder = new GameObject("PopupHolder");
        // The inactive holder keeps the clone asleep, so its Awake waits until Data and
        // PopupManager are set.
        holder.SetActive(false);
        var go = (GameObject)Object.Instantiate(prefab, holder.transform, false);
        go.name = name + "(Clone)";
        _container.InjectGameObject(go);

        var popup = go.GetComponent<BasePopup>();
        if (popup != null)
        {
            popup.Data = data;
            popup.PopupManager = this;
            _open.Add(popup);
        }

        // Deactivated first so that re-parenting under an active canvas does not wake it early;
        // SetActive(true) then runs Awake with Data already in place.
        go.SetActive(false);
        // With no parent in the data and no MainCanvas, the popup lands at the scene root.
        go.transform.SetParent(data.Parent != null ? data.Parent : DefaultCanvas, false);
        go.SetActive(true);
        Object.Destroy(holder);
        return go;
    }

    public void Hide<T>() where T : BasePopup
    {
        Prune();
        var popup = _open.LastOrDefault(p => p is T);
        if (popup == null)
        {
            Debug.LogWarning("No open popup " + typeof(T).Name + " to hide");
            return;
        }
        Hide(popup);
    }

    public void Hide(BasePopup popup)
    {
        // Untracked or already hidden popups are ignored, so a second Close does nothing.
        if (!_open.Remove(popup)) return;
        popup.OnClose();
        Object.Destroy(popup.gameObject);
        popup.Data?.Callback?.Invoke();
        // Only one queued popup is shown per hide; the rest wait for a later hide that leaves
        // nothing open.
        if (_queue.Count > 0 && !IsAnyPopupOpen())
        {
            var next = _queue.Dequeue();
            Show(next.Name, next);
        }
    }

    public void Queue<T>(Action callback, Transform parent, params object[] quick) where T : BasePopup
    {
        var data = new PopupData(typeof(T).Name, callback, parent, quick.ToList());
        if (IsAnyPopupOpen()) _queue.Enqueue(data);
        else Show<T>(data);
    }

    public bool IsAnyPopupOpen()
    {
        Prune();
        return _open.Count > 0;
    }

    private void Prune()
    {
        // Drops popups destroyed without going through Hide, which Unity compares equal to null.
        _open.RemoveAll(p => p == null);
    }
}
