using System.Collections.Generic;
using UnityEngine;

public enum DropFloatTerminalType
{
    Life
}

/// <summary>A HUD counter that flying drops land on; registers itself in Terminals by its type.</summary>
public class DropFloatController : MonoBehaviour
{
    public static readonly Dictionary<DropFloatTerminalType, Component> Terminals = new Dictionary<DropFloatTerminalType, Component>();

    [SerializeField] private DropFloatTerminalType TerminalType;

    private void Awake()
    {
        Terminals[TerminalType] = this;
    }

    private void OnDestroy()
    {
        if (Terminals.TryGetValue(TerminalType, out var c) && c == this) Terminals.Remove(TerminalType);
    }
}
