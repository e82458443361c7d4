using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>What a popup is shown with: its name, a callback run when it closes, its parent and quick parameters.</summary>
public class PopupData
{
    public string Name;
    public Action Callback;
    public Transform Parent;
    public List<object> Quick;

    public PopupData(string name, Action callback = null, Transform parent = null, List<object> quick = null)
    {
        Name = name;
        Callback = callback;
        Parent = parent;
        Quick = quick ?? new List<object>();
    }
}
